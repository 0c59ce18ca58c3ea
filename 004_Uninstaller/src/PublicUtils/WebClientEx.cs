using System;
using System.Net;
using System.Text;

namespace PublicUtils
{
    /// <summary>
    /// A WebClient that reads text as UTF-8 and gives up on a request after Timeout milliseconds.
    /// </summary>
    public class WebClientEx : WebClient
    {
        public int Timeout { get; set; }

        public WebClientEx()
        {
            Timeout = 10000;
            Encoding = Encoding.UTF8;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            request.Timeout = Timeout;
            return request;
        }
    }
}
