/*
 * Hands out one HttpClient for the whole process, created lazily on first request and shared by
 * every provider instance through the static field.
 */
using System;
using System.Net.Http;

namespace ValteMex.Administration
{
    public sealed class HttpClientProvider : IHttpClientProvider
    {
        private static readonly Lazy<HttpClient> httpClientLazyObject =
            new Lazy<HttpClient>(() => new HttpClient());

        public HttpClient GetHttpClient()
        {
            return httpClientLazyObject.Value;
        }
    }
}
