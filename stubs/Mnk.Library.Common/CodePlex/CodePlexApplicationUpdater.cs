// Stand-in replacement for the maker's library Mnk.Library (CodePlex: application updater).
// The CodePlex release service it used is gone, so this stand-in never finds a new version
// and Update does nothing.
using System;
using Mnk.Library.Common.AutoUpdate;

namespace Mnk.Library.CodePlex
{
    public class CodePlexApplicationUpdater : IApplicationUpdater
    {
        public CodePlexApplicationUpdater(string applicationName)
        {
        }

        public bool IsNewVersionAvailable(Version current)
        {
            return false;
        }

        public void Update()
        {
        }
    }
}
