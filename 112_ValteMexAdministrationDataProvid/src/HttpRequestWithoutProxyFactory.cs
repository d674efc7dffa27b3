/*
 * Creates an HttpWebRequest for a URL without touching its Proxy property, unlike
 * HttpRequestFactory.
 */
using System;
using System.Net;
using ValteMex.Administration.Common.ObjectModel.Proxy;

namespace ValteMex.Administration.DataProviders
{
    public class HttpRequestWithoutProxyFactory : IRequestFactory
    {
        public HttpWebRequest CreateRequest(Uri url)
        {
            var request = WebRequest.Create(url);
            return (HttpWebRequest)request;
        }
    }
}
