// Stand-in replacement for the maker's library Mnk.Library (WpfControls: feedback sender).
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace Mnk.Library.WpfControls
{
    public interface IFeedbackSender
    {
        void Send(string text);
    }

    public class FeedbackSender : IFeedbackSender
    {
        private readonly string caption;
        private readonly string url;

        public FeedbackSender(string caption, string url)
        {
            this.caption = caption;
            this.url = url;
        }

        public void Send(string text)
        {
            var values = new NameValueCollection
            {
                { "subject", caption },
                { "text", text },
            };
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.UploadValues(url, "POST", values);
            }
        }
    }
}
