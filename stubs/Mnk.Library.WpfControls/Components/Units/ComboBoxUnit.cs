// Stand-in replacement for the maker's library Mnk.Library (WpfControls: combo box with add/remove).
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Mnk.Library.Common.UI.Model;

namespace Mnk.Library.WpfControls.Components.Units
{
    public class ComboBoxUnit : DockPanel
    {
        private readonly ComboBox comboBox = new ComboBox { IsEditable = true, DisplayMemberPath = "Key" };
        private Action<string> addItem;
        private Action<object> removeItem;
        private Action<object> selectItem;

        public ComboBoxUnit()
        {
            var add = new Button { Content = "Add" };
            var remove = new Button { Content = "Remove" };
            SetDock(remove, Dock.Right);
            SetDock(add, Dock.Right);
            Children.Add(remove);
            Children.Add(add);
            Children.Add(comboBox);

            add.Click += (o, e) => addItem?.Invoke(comboBox.Text.Trim());
            remove.Click += (o, e) => removeItem?.Invoke(comboBox.SelectedItem);
            comboBox.SelectionChanged += (o, e) => selectItem?.Invoke(comboBox.SelectedItem);
        }

        public void Configure<T>(ObservableCollection<T> items, Func<string, T> create, string selectedKey, Action<T> selected)
            where T : Data
        {
            selectItem = null;
            comboBox.ItemsSource = items;
            comboBox.SelectedItem = items.FirstOrDefault(x => string.Equals(x.Key, selectedKey, StringComparison.OrdinalIgnoreCase));

            selectItem = item => selected(item as T);
            addItem = text =>
            {
                if (text.Length == 0 || items.Any(x => string.Equals(x.Key, text, StringComparison.OrdinalIgnoreCase)))
                {
                    return;
                }
                var item = create(text);
                items.Add(item);
                comboBox.SelectedItem = item;
            };
            removeItem = item =>
            {
                if (item is T value)
                {
                    items.Remove(value);
                }
            };
        }
    }
}
