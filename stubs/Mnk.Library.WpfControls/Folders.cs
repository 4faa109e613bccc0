// Stand-in replacement for the maker's library Mnk.Library (WpfControls: user folders).
using System;
using System.IO;
using System.Reflection;

namespace Mnk.Library.WpfControls
{
    public static class Folders
    {
        public static string UserRootFolder
        {
            get
            {
                var entry = Assembly.GetEntryAssembly();
                var name = entry == null ? "HappyBa" : entry.GetName().Name;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), name);
            }
        }

        public static string UserLogsFolder => Path.Combine(UserRootFolder, "Logs");

        public static string UserProfilesFolder => Path.Combine(UserRootFolder, "Profiles");
    }
}
