// Stand-in replacement for the maker's library Mnk.Library (WpfControls: progress dialog).
using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Mnk.Library.Common.MT;

namespace Mnk.Library.WpfControls.Dialogs
{
    public static class DialogsCache
    {
        public static void ShowProgress(Action<IUpdater> action, string caption, Window owner)
        {
            var text = new TextBlock { Margin = new Thickness(0, 0, 0, 8) };
            var bar = new ProgressBar { Height = 18, IsIndeterminate = true };
            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(text);
            panel.Children.Add(bar);

            var window = new Window
            {
                Title = caption,
                Content = panel,
                Width = 400,
                SizeToContent = SizeToContent.Height,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
            if (owner != null && new WindowInteropHelper(owner).Handle != IntPtr.Zero)
            {
                window.Owner = owner;
            }

            ExceptionDispatchInfo error = null;
            var finished = false;
            window.Closing += (o, e) => e.Cancel = !finished;
            window.Loaded += (o, e) => Task.Run(() =>
            {
                try
                {
                    action(new Updater(window, text, bar));
                }
                catch (Exception ex)
                {
                    error = ExceptionDispatchInfo.Capture(ex);
                }
                finally
                {
                    window.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        finished = true;
                        window.Close();
                    }));
                }
            });
            window.ShowDialog();

            // The action's own exception comes back to the caller on its thread.
            error?.Throw();
        }

        private class Updater : IUpdater
        {
            private readonly Window window;
            private readonly TextBlock text;
            private readonly ProgressBar bar;

            public Updater(Window window, TextBlock text, ProgressBar bar)
            {
                this.window = window;
                this.text = text;
                this.bar = bar;
            }

            public void Update(string caption, int done, int total)
            {
                window.Dispatcher.BeginInvoke(new Action(() =>
                {
                    text.Text = caption;
                    bar.IsIndeterminate = total <= 0;
                    bar.Maximum = Math.Max(total, 1);
                    bar.Value = Math.Max(0, Math.Min(done, total));
                }));
            }
        }
    }
}
