/*
 * HTML-encodes a string for output in web pages.
 */
namespace ValteMex.Netflow.Common
{
    public interface IWebSecurityHelper
    {
        string HtmlEncode(string html);
    }
}
