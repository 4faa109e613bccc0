// Stand-in replacement for the maker's library Mnk.Library (WpfControls: check box with a ValueChanged event).
using System.Windows;
using System.Windows.Controls;

namespace Mnk.Library.WpfControls.Components
{
    public class ExtCheckBox : CheckBox
    {
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ExtCheckBox));

        public event RoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            RaiseEvent(new RoutedEventArgs(ValueChangedEvent, this));
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            RaiseEvent(new RoutedEventArgs(ValueChangedEvent, this));
        }
    }
}
