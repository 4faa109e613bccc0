/*
 * ProjectInfo copies a checked project's Key and Type for the data receiver, and ValidationContext
 * pairs the current metrics with the list of ignored employees.
 */
using System.Collections.Generic;
using Mnk.Library.Common.MT;

namespace HappyBa.Code.Interfaces
{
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

    internal class ValidationContext
    {
        public IMetrics Metrics { get; set; }
        public IList<string> IgnoreEmployees { get; set; }
    }
}
