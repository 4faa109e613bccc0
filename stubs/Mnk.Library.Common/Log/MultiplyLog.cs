// Stand-in replacement for the maker's library Mnk.Library (Common: log that writes to several logs).
using System;

namespace Mnk.Library.Common.Log
{
    public class MultiplyLog : ILog
    {
        private readonly ILog[] logs;

        public MultiplyLog(params ILog[] logs)
        {
            this.logs = logs ?? new ILog[0];
        }

        public void Write(string message)
        {
            foreach (var log in logs)
            {
                log.Write(message);
            }
        }

        public void Write(Exception ex, string message)
        {
            foreach (var log in logs)
            {
                log.Write(ex, message);
            }
        }
    }
}
