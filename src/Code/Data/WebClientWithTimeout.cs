/*
 * A WebClient whose every request times out after a set number of seconds.
 */
using System;
using System.Net;

namespace HappyBa.Code.Data
{
    class WebClientWithTimeout : WebClient
    {
        private readonly int timeout;

        public WebClientWithTimeout(int timeout)
        {
            // Stored in milliseconds: 30 seconds becomes 30000.
            this.timeout = timeout * 1000;
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            var request = base.GetWebRequest(uri);
            request.Timeout = timeout;
            return request;
        }
    }
}
