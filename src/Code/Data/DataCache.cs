/*
 * Holds the current IMetrics, built from a ReceivedData snapshot, and keeps that snapshot in a
 * per-profile cache.json. The constructor reads the cache file when a profile is selected, and
 * falls back to empty data if there is no file or reading fails. Collect asks the IDataReceiver
 * for data on the checked projects, rewrites the cache file and only then replaces Metrics, so
 * Metrics reflects the last data that was loaded or fully written.
 */
using System;
using System.IO;
using System.Linq;
using HappyBa.Code.Interfaces;
using Mnk.Library.Common.Log;
using Mnk.Library.Common.MT;
using Mnk.Library.WpfControls;
using Mnk.Library.WpfControls.Dialogs;
using ServiceStack.Text;
using Config = HappyBa.Code.Interfaces.Config;
using HappyBa.Localization;

namespace HappyBa.Code.Data
{
    class DataCache : IDataCache
    {
        private readonly ILog log = LogManager.GetLogger<DataCache>();
        private readonly IDataReceiver dataReceiver;
        private readonly Config config;

        public DataCache(IDataReceiver dataReceiver, Config config)
        {
            this.dataReceiver = dataReceiver;
            this.config = config;

            // With no selected profile no cache is read and the empty fallback below is used.
            if (!string.IsNullOrEmpty(config.SelectedProfile))
            {
                try
                {
                    var path = BuildPath(config);
                    if (File.Exists(path))
                    {
                        using (var file = File.OpenRead(path))
                            Metrics = new Metrics(JsonSerializer.DeserializeFromStream<ReceivedData>(file));
                        // Returning here skips the empty fallback; every other path, a failed read
                        // included, reaches it, so Metrics is never left null.
                        return;
                    }
                }
                catch (Exception e)
                {
                    log.Write(e, "Can't read data");
                }
            }

            Metrics = new Metrics(new ReceivedData());
        }

        public IMetrics Metrics { get; private set; }

        public void Collect(IUpdater updater)
        {
            var projects = config.Current.Projects
                .CheckedItems.Select(x => new ProjectInfo(x))
                .ToArray();

            // With nothing checked, the old Metrics and the cache file are kept as they are.
            if (!projects.Any())
            {
                log.Write("Nothing to collect");
                return;
            }

            // Exceptions from the receiver or the file steps are not caught here, and they leave
            // Metrics unchanged.
            var data = dataReceiver.Receive(updater, projects);
            var path = BuildPath(config);

            // Creates the profile folder on a first save; it does nothing if the folder already
            // exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            if (File.Exists(path))
                File.Delete(path);

            using (var file = File.Create(path))
                JsonSerializer.SerializeToStream(data, file);

            Metrics = new Metrics(data);
        }

        private static string BuildPath(Config config)
        {
            // For a UserFolderName of "work" this gives UserProfilesFolder\work\cache.json, the
            // same path for reading and writing.
            return Path.Combine(Folders.UserProfilesFolder, config.UserFolderName, "cache.json");
        }
    }
}
