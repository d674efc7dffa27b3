/*
 * HTML-encodes text with the AntiXss encoder; false means named entities are not used in the
 * output.
 */
namespace ValteMex.Netflow.Common
{
    class WebSecurityHelper : IWebSecurityHelper
    {
        public string HtmlEncode(string html)
        {
            return System.Web.Security.AntiXss.AntiXssEncoder.HtmlEncode(html, false);
        }        
    }
}
