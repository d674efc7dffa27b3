/*
 * Supplies an HttpClient through GetHttpClient.
 */
using System.Net.Http;

namespace ValteMex.Administration
{
    public interface IHttpClientProvider
    {
        HttpClient GetHttpClient();
    }
}
