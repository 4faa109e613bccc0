// Stand-in replacement for the maker's library Mnk.Library (WpfControls: the add/remove part that the units share).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Mnk.Library.Common.UI.Model;

namespace Mnk.Library.WpfControls.Components.Units
{
    public abstract class EditableUnit : DockPanel
    {
        private Action<string> addItem;
        private Action<object> removeItem;

        // The input with Add and Remove at its right: Add takes the input's trimmed text, Remove the
        // selected item.
        protected DockPanel CreateInputRow(Control input, Func<string> text, Func<object> selected)
        {
            var add = new Button { Content = "Add" };
            var remove = new Button { Content = "Remove" };
            var row = new DockPanel();
            SetDock(remove, Dock.Right);
            SetDock(add, Dock.Right);
            row.Children.Add(remove);
            row.Children.Add(add);
            row.Children.Add(input);

            add.Click += (o, e) => addItem?.Invoke(text().Trim());
            remove.Click += (o, e) => removeItem?.Invoke(selected());
            return row;
        }

        // Add skips empty text, a key already listed (in any case) and text the validator refuses.
        protected void Edit<T>(IList<T> items, Func<string, T> create, Action<T> added, Func<string, bool> validator = null)
            where T : Data
        {
            addItem = text =>
            {
                if (text.Length == 0
                    || items.Any(x => string.Equals(x.Key, text, StringComparison.OrdinalIgnoreCase))
                    || (validator != null && !validator(text)))
                {
                    return;
                }
                var item = create(text);
                items.Add(item);
                added(item);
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
