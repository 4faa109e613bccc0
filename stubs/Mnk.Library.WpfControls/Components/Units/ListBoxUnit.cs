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
    public class ListBoxUnit : DockPanel
    {
        private readonly TextBlock captionBlock = new TextBlock();
        private readonly ListBox listBox = new ListBox { DisplayMemberPath = "Key" };
        private readonly ComboBox comboBox = new ComboBox { IsEditable = true };
        private Action<string> addItem;
        private Action<object> removeItem;

        public ListBoxUnit()
        {
            var add = new Button { Content = "Add" };
            var remove = new Button { Content = "Remove" };
            var input = new DockPanel();
            SetDock(remove, Dock.Right);
            SetDock(add, Dock.Right);
            input.Children.Add(remove);
            input.Children.Add(add);
            input.Children.Add(comboBox);

            SetDock(captionBlock, Dock.Top);
            SetDock(input, Dock.Bottom);
            Children.Add(captionBlock);
            Children.Add(input);
            Children.Add(listBox);

            add.Click += (o, e) => addItem?.Invoke(comboBox.Text.Trim());
            remove.Click += (o, e) => removeItem?.Invoke(listBox.SelectedItem);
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

            addItem = text =>
            {
                if (text.Length == 0
                    || items.Any(x => string.Equals(x.Key, text, StringComparison.OrdinalIgnoreCase))
                    || (validator != null && !validator(text)))
                {
                    return;
                }
                items.Add(new Data { Key = text });
                if (sort)
                {
                    Sort(items);
                }
                comboBox.Text = string.Empty;
            };
            removeItem = item =>
            {
                if (item is Data value)
                {
                    items.Remove(value);
                }
            };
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
