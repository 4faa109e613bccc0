// Stand-in replacement for the maker's library Mnk.Library (Common: log manager).
using System;

namespace Mnk.Library.Common.Log
{
    public static class LogManager
    {
        private static ILog errorsLog;
        private static ILog infoLog;

        public static void Init(ILog errors, ILog info)
        {
            errorsLog = errors;
            infoLog = info;
        }

        public static ILog GetLogger<T>()
        {
            return new TypeLog(typeof(T).Name);
        }

        private class TypeLog : ILog
        {
            private readonly string prefix;

            public TypeLog(string typeName)
            {
                prefix = typeName + ": ";
            }

            public void Write(string message)
            {
                infoLog?.Write(prefix + message);
            }

            public void Write(Exception ex, string message)
            {
                errorsLog?.Write(ex, prefix + message);
            }
        }
    }
}
