using System;
using System.Reflection;
using System.Windows;
using HappyBa.Code.Interfaces;
using HappyBa.Localization;
using Mnk.Library.Common.AutoUpdate;
using Mnk.Library.Common.Log;

namespace HappyBa.Code.AutoUpdate
{
    /// <summary>
    /// Installs a newer release when the release service has one; an interactive check asks the
    /// user first. Failures are only logged, so the application goes on without the update.
    /// </summary>
    internal class ApplicationUpdater : IAutoUpdater
    {
        private readonly ILog log = LogManager.GetLogger<ApplicationUpdater>();
        private readonly IApplicationUpdater updater;

        public ApplicationUpdater(IApplicationUpdater updater)
        {
            this.updater = updater;
        }

        public void TryUpdate(bool interactive)
        {
            try
            {
                if (!updater.IsNewVersionAvailable(Assembly.GetExecutingAssembly().GetName().Version))
                {
                    return;
                }
                if (interactive && MessageBox.Show("A new version is available. Update now?", HappyBaLang.Caption, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return;
                }
                updater.Update();
            }
            catch (Exception e)
            {
                log.Write(e, "Can't update application");
            }
        }
    }
}
