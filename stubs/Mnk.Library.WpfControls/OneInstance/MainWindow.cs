// Stand-in replacement for the maker's library Mnk.Library (WpfControls: one copy per user, main window part).
using System.Windows;

namespace Mnk.Library.WpfControls.OneInstance
{
    public static class MainWindow
    {
        public static bool Init(Window window)
        {
            if (App.IsFirstCopy)
            {
                return true;
            }
            (App.Application ?? Application.Current)?.Shutdown();
            return false;
        }
    }
}
