// Stand-in replacement for the maker's library Mnk.Library (WpfControls: one copy per user, application part).
using System;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace Mnk.Library.WpfControls.OneInstance
{
    public static class App
    {
        // Kept in a static field so the mutex lives as long as the process.
        private static Mutex mutex;

        internal static Application Application { get; private set; }

        internal static bool IsFirstCopy { get; private set; } = true;

        public static void Init(Application app)
        {
            Application = app;
            var entry = Assembly.GetEntryAssembly();
            var name = (entry == null ? "HappyBa" : entry.GetName().Name) + "." + Environment.UserName;
            mutex = new Mutex(true, name, out var createdNew);
            IsFirstCopy = createdNew;
        }
    }
}
