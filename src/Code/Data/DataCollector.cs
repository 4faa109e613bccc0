/*
 * Runs a data collection under a progress dialog and refreshes the main window afterwards. The
 * public Collect hands the private overload to DialogsCache.ShowProgress. That overload calls
 * DataCache.Collect with the progress updater, then rebinds the window and raises OnDataChanged.
 */
using System;
using System.Windows;
using HappyBa.Code.Interfaces;
using Mnk.Library.Common.Log;
using Mnk.Library.Common.MT;
using Mnk.Library.WpfControls;
using Mnk.Library.WpfControls.Dialogs;
using HappyBa.Localization;

namespace HappyBa.Code.Data
{
    class DataCollector : IDataCollector
    {
        private readonly ILog log = LogManager.GetLogger<DataCollector>();
        private readonly IDataCache dataCache;
        private readonly Config config;

        public DataCollector(IDataCache dataCache, Config config)
        {
            this.dataCache = dataCache;
            this.config = config;
        }

        public EventHandler<EventArgs> OnDataChanged { get; set; }

        public void Collect()
        {
            // The window is read once here and passed into the callback, which uses that reference
            // instead of reading Application.Current again.
            var owner = Application.Current.MainWindow;
            DialogsCache.ShowProgress(
                u => Collect(u, owner),
                HappyBaLang.CollectProjectsInformation,
                Application.Current.MainWindow);
        }

        private void Collect(IUpdater updater, Window owner)
        {
            try
            {
                dataCache.Collect(updater);
                owner.Do(() =>
                {
                    // Clearing DataContext first makes WPF see a change, because setting it to the
                    // same config object again raises none, so bindings re-read the new data.
                    owner.DataContext = null;
                    owner.DataContext = config;
                    OnDataChanged(this, EventArgs.Empty);
                });
            }
            catch (Exception e)
            {
                // A failure is only logged: the window is not rebound and OnDataChanged is not
                // raised.
                log.Write(e, "Can't collect information");
            }
        }
    }
}
