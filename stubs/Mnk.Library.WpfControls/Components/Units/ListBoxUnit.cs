// Stand-in replacement for the maker's library Mnk.Library (WpfControls: text list with add/remove).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Mnk.Library.Common.UI.Model;
using Mnk.Library.WpfControls.Tools;

namespace Mnk.Library.WpfControls.Components.Units
{
    public class ListBoxUnit : EditableUnit
    {
        private readonly TextBlock captionBlock = new TextBlock();
        private readonly ListBox listBox = new ListBox { DisplayMemberPath = "Key" };
        private readonly ComboBox comboBox = new ComboBox { IsEditable = true };

        public ListBoxUnit()
        {
            var input = CreateInputRow(comboBox, () => comboBox.Text, () => listBox.SelectedItem);
            SetDock(captionBlock, Dock.Top);
            SetDock(input, Dock.Bottom);
            Children.Add(captionBlock);
            Children.Add(input);
            Children.Add(listBox);
        }

        public void ConfigureInputTextList(string caption, ObservableCollection<Data> items, IList<string> values,
            Templates templates, Func<string, bool> validator, bool sort)
        {
            captionBlock.Text = caption;
            comboBox.ItemsSource = values.Concat(templates ?? Enumerable.Empty<string>()).Distinct().ToList();
            listBox.ItemsSource = items;
            if (sort)
            {
                Sort(items);
            }

            Edit(items, text => new Data { Key = text }, item =>
            {
                if (sort)
                {
                    Sort(items);
                }
                comboBox.Text = string.Empty;
            }, validator);
        }

        private static void Sort(ObservableCollection<Data> items)
        {
            var sorted = items.OrderBy(x => x.Key, StringComparer.CurrentCultureIgnoreCase).ToList();
            for (var i = 0; i < sorted.Count; i++)
            {
                var index = items.IndexOf(sorted[i]);
                if (index != i)
                {
                    items.Move(index, i);
                }
            }
        }
    }
}
