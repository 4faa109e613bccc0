// Stand-in replacement for the maker's library Mnk.Library (WpfControls: combo box with add/remove).
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Mnk.Library.Common.UI.Model;

namespace Mnk.Library.WpfControls.Components.Units
{
    public class ComboBoxUnit : EditableUnit
    {
        private readonly ComboBox comboBox = new ComboBox { IsEditable = true, DisplayMemberPath = "Key" };
        private Action<object> selectItem;

        public ComboBoxUnit()
        {
            Children.Add(CreateInputRow(comboBox, () => comboBox.Text, () => comboBox.SelectedItem));
            comboBox.SelectionChanged += (o, e) => selectItem?.Invoke(comboBox.SelectedItem);
        }

        public void Configure<T>(ObservableCollection<T> items, Func<string, T> create, string selectedKey, Action<T> selected)
            where T : Data
        {
            selectItem = null;
            comboBox.ItemsSource = items;
            comboBox.SelectedItem = items.FirstOrDefault(x => string.Equals(x.Key, selectedKey, StringComparison.OrdinalIgnoreCase));

            selectItem = item => selected(item as T);
            Edit(items, create, item => comboBox.SelectedItem = item);
        }
    }
}
