/*
 * Sets up application-wide startup state: an English UI culture, shutdown when the main window
 * closes, WinForms styling, four unhandled-exception hooks and single-instance handling. All four
 * hooks feed LogException. It logs only the first failure, tracked in a static flag, and then
 * shuts the application down with exit code -1 through the UI dispatcher.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Mnk.Library.Common.Log;
using Mnk.Library.WpfControls.Localization;
using Mnk.Library.WpfControls.OneInstance;
using Mnk.Library.WpfWinForms;

namespace HappyBa
{
    public partial class App
    {
        /// <summary>
        /// Static so that only the first failure is logged and shuts down. Later reports are
        /// ignored, including the same dispatcher exception arriving through both dispatcher
        /// events, or failures raised while shutting down.
        /// </summary>
        private static bool handled;
        private readonly ILog log = LogManager.GetLogger<App>();

        public App()
        {
            // Init localizer
            Translator.Culture = new CultureInfo("en");

            // WPF will not set mode for it!!!
            ShutdownMode = ShutdownMode.OnMainWindowClose;

            // Styles for win forms
            FormsStyles.Enable();

            // Error handling
            AppDomain.CurrentDomain.UnhandledException += this.CurrentDomainUnhandledException;
            DispatcherUnhandledException += this.CurrentDispatcherUnhandledException;
            Dispatcher.UnhandledException += this.DispatcherOnUnhandledException;
            TaskScheduler.UnobservedTaskException += this.TaskSchedulerOnUnobservedTaskException;
            
            // One copy processing 
            Mnk.Library.WpfControls.OneInstance.App.Init(this);
        }

        private void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            this.LogException(e.Exception);
        }

        private void DispatcherOnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            this.LogException(e.Exception);
        }

        private void CurrentDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            this.LogException(e.Exception);
        }

        private void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The AppDomain event gives ExceptionObject as object, which is why LogException takes
            // object rather than Exception.
            this.LogException(e.ExceptionObject);
        }

        private void LogException(object ex)
        {
            if (handled)
            {
                return;
            }
            // Set before logging, so if log.Write itself throws, the resulting re-entry returns at
            // once instead of looping.
            handled = true;
            // A non-Exception object has no stack or message to attach, so only the text is
            // logged.
            if (ex is Exception)
            {
                this.log.Write((Exception)ex, "Sorry, unhandled exception occured. Application will be terminated.\nPlease contact with author to fix this issue.\nYou can try restart application to continue working...");
            }
            else
            {
                this.log.Write("Sorry, unhandled exception occured. Application will be terminated.\nPlease contact with author to fix this issue.\nYou can try restart application to continue working...");
            }

            // Exit code -1 marks the abnormal termination. Handlers may run on a background thread,
            // so the shutdown goes through the UI dispatcher.
            this.Dispatcher.Invoke(() => this.Shutdown(-1));
        }
    }
}
