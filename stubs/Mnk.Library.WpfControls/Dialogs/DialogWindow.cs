// Stand-in replacement for the maker's library Mnk.Library (WpfControls: base dialog window).
using System.Windows;

namespace Mnk.Library.WpfControls.Dialogs
{
    public class DialogWindow : Window
    {
    }
}
