// Stand-in replacement for the maker's library Mnk.Library (WpfControls: message box log).
using System;
using System.Windows;
using Mnk.Library.Common.Log;

namespace Mnk.Library.WpfControls.Code.Log
{
    public class MessageBoxLog : ILog
    {
        public void Write(string message)
        {
            Show(message, MessageBoxImage.Information);
        }

        public void Write(Exception ex, string message)
        {
            Show(message + Environment.NewLine + ex.Message, MessageBoxImage.Error);
        }

        private static void Show(string text, MessageBoxImage image)
        {
            Action show = () => MessageBox.Show(text, string.Empty, MessageBoxButton.OK, image);
            var app = Application.Current;
            if (app != null && !app.Dispatcher.CheckAccess())
            {
                app.Dispatcher.Invoke(show);
            }
            else
            {
                show();
            }
        }
    }
}
