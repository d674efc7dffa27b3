/*
 * Declares an HTTP exchange with a settable int Timeout: get an HttpWebResponse for an endpoint,
 * then read its body as text.
 */
using System.Net;

namespace ValteMex.Administration.DataProviders.WebApi
{
    public interface IWebApiCommunicationHandler
    {
        int Timeout { get; set; }
        HttpWebResponse GetResponseFromServer(string endpoint);
        /// <summary>
        /// HttpWebResponse is IDisposable, so whoever receives it must dispose it after reading.
        /// </summary>
        string ReadResponseTextContent(HttpWebResponse response);
    }
}
