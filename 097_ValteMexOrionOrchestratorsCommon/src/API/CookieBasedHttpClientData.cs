/*
 * Pairs a cookie container with an HTTP client wrapper so that the two can be passed around
 * together.
 */
using System.Net;
using ValteMex.Orion.Core.Common.REST;

namespace ValteMex.Orion.Orchestrators.Common.API
{
    public class CookieBasedHttpClientData
    {
        public CookieContainer CookieContainer { get; set; }

        public IHttpClientWrapper HttpClient { get; set; }
    }
}
