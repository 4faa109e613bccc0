// Stand-in replacement for the maker's library Mnk.Library (WpfControls: window helpers).
using System;
using System.Windows;

namespace Mnk.Library.WpfControls
{
    public static class WindowExtensions
    {
        public static void Do(this Window window, Action action)
        {
            window.Dispatcher.Invoke(action);
        }
    }
}
