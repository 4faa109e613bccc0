// Stand-in replacement for the maker's library Mnk.Library (WpfControls: error log sender).
using System;
using System.IO;

namespace Mnk.Library.WpfControls
{
    public interface ILogsSender
    {
        void SendIfNeed();
    }

    public class LogsSender : ILogsSender
    {
        private readonly string logPath;
        private readonly IFeedbackSender sender;

        public LogsSender(string logPath, IFeedbackSender sender)
        {
            this.logPath = logPath;
            this.sender = sender;
        }

        public void SendIfNeed()
        {
            try
            {
                if (!File.Exists(logPath) || new FileInfo(logPath).Length == 0)
                {
                    return;
                }
                sender.Send(File.ReadAllText(logPath));
                File.WriteAllText(logPath, string.Empty);
            }
            catch (Exception)
            {
                // Sending logs must never break closing the application.
            }
        }
    }
}
