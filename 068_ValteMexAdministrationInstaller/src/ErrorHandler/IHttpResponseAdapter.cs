/*
 * Contract that runs a function producing an HTTP response, given the original request alongside
 * it.
 */
#region

using System;
using System.Net.Http;

#endregion

namespace ValteMex.Administration.Installer.ErrorHandler
{
    public interface IHttpResponseAdapter
    {
        HttpResponseMessage ExecuteFunction(
            Func<HttpResponseMessage> function,
            HttpRequestMessage originalRequest);
    }
}
