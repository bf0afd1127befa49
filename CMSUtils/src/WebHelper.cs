using System;
using System.Net;

namespace CMS.Utils
{
    public class WebHelper
    {
        // Posts to sURL; returns the response, or null when the site can't
        // be reached in iTimeout milliseconds
        public static WebResponse
            Post(string sURL, int iTimeout)
        {
            WebResponse Resp = null;
            try
            {
                WebRequest Req = WebRequest.Create(sURL);
                Req.Method = "POST";
                Req.Timeout = iTimeout;
                Req.ContentLength = 0;
                Resp = Req.GetResponse();
            }
            catch
            {
                Resp = null;
            }
            return Resp;
        }
    }
}
