// Stand-in replacement for the maker's library Mnk.Library (Common: log interface).
using System;

namespace Mnk.Library.Common.Log
{
    public interface ILog
    {
        void Write(string message);

        void Write(Exception ex, string message);
    }
}
