// Stand-in replacement for the maker's library Mnk.Library (WpfControls: checkable list with add/remove).
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Mnk.Library.Common.UI.Model;

namespace Mnk.Library.WpfControls.Components.Units
{
    public class CheckableListBoxUnit : DockPanel
    {
        private readonly ListBox listBox = new ListBox();
        private readonly TextBox textBox = new TextBox();
        private Action<string> addItem;
        private Action<object> removeItem;

        public CheckableListBoxUnit()
        {
            var add = new Button { Content = "Add" };
            var remove = new Button { Content = "Remove" };
            var input = new DockPanel();
            SetDock(remove, Dock.Right);
            SetDock(add, Dock.Right);
            input.Children.Add(remove);
            input.Children.Add(add);
            input.Children.Add(textBox);

            SetDock(input, Dock.Bottom);
            Children.Add(input);
            Children.Add(listBox);

            add.Click += (o, e) => addItem?.Invoke(textBox.Text.Trim());
            remove.Click += (o, e) => removeItem?.Invoke(listBox.SelectedItem);
        }

        public DataTemplate ItemTemplate
        {
            get { return listBox.ItemTemplate; }
            set { listBox.ItemTemplate = value; }
        }

        public void OnCheckChangedEvent(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox box && box.DataContext is CheckableData data)
            {
                data.IsChecked = box.IsChecked == true;
            }
        }

        public void Configure<T>(ObservableCollection<T> items, Func<string, T> create) where T : CheckableData
        {
            listBox.ItemsSource = items;
            addItem = text =>
            {
                if (text.Length == 0 || items.Any(x => string.Equals(x.Key, text, StringComparison.OrdinalIgnoreCase)))
                {
                    return;
                }
                items.Add(create(text));
                textBox.Text = string.Empty;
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
