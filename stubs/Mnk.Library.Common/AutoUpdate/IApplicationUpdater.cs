// Stand-in replacement for the maker's library Mnk.Library (Common: application updater interface).
using System;

namespace Mnk.Library.Common.AutoUpdate
{
    public interface IApplicationUpdater
    {
        bool IsNewVersionAvailable(Version current);

        void Update();
    }
}
