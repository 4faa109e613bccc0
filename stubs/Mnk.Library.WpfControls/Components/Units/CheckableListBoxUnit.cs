// Stand-in replacement for the maker's library Mnk.Library (WpfControls: checkable list with add/remove).
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Mnk.Library.Common.UI.Model;

namespace Mnk.Library.WpfControls.Components.Units
{
    public class CheckableListBoxUnit : EditableUnit
    {
        private readonly ListBox listBox = new ListBox();
        private readonly TextBox textBox = new TextBox();

        public CheckableListBoxUnit()
        {
            var input = CreateInputRow(textBox, () => textBox.Text, () => listBox.SelectedItem);
            SetDock(input, Dock.Bottom);
            Children.Add(input);
            Children.Add(listBox);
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
            Edit(items, create, item => textBox.Text = string.Empty);
        }
    }
}
