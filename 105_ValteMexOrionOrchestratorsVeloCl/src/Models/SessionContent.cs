/*
 * Holds the session and error cookies read after a login; ErrorMessage URL-decodes the error
 * cookie's value, or gives an empty string when that cookie is absent.
 */
using System;
using System.Net;
using System.Web;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models
{
    public class SessionContent
    {
        public Cookie SessionCookie { get; set; }
        public Cookie ErrorMessageCookie { get; set; }

        public string ErrorMessage
        {
            get
            {
                if (ErrorMessageCookie != null)
                {
                    return HttpUtility.UrlDecode(ErrorMessageCookie.Value);
                }
                return String.Empty;
            }
        }
    }
}
