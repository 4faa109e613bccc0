// Stand-in replacement for the maker's library Mnk.Library (Common: file log).
using System;
using System.IO;

namespace Mnk.Library.Common.Log
{
    public class FileLog : ILog
    {
        private readonly object sync = new object();
        private readonly string path;

        public FileLog(string path)
        {
            this.path = path;
        }

        public void Write(string message)
        {
            Append(message);
        }

        public void Write(Exception ex, string message)
        {
            Append(message + Environment.NewLine + ex);
        }

        private void Append(string text)
        {
            var line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text + Environment.NewLine;
            lock (sync)
            {
                var folder = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                File.AppendAllText(path, line);
            }
        }
    }
}
