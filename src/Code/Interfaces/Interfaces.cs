using System.Collections.Generic;
using Mnk.Library.Common.MT;

namespace HappyBa.Code.Interfaces
{
    /// <summary>
    /// Copies only the key and type, so the receiver works from values captured when collection
    /// began.
    /// </summary>
    class ProjectInfo
    {
        public string Key { get; private set; }
        public ProjectType Type { get; private set; }

        public ProjectInfo(Project project)
        {
            Key = project.Key;
            Type = project.Type;
        }
    }

    interface IDataReceiver
    {
        /// <summary>
        /// The returned data is written to the cache file and becomes the new Metrics.
        /// </summary>
        Data.ReceivedData Receive(IUpdater updater, IEnumerable<ProjectInfo> projects);
    }

    internal class ValidationContext
    {
        public IMetrics Metrics { get; set; }
        public IList<string> IgnoreEmployees { get; set; }
    }
}
