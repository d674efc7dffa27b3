/*
 * Creates IHttpClientWrapper instances. Every overload takes a useProxySettings flag, and some
 * also take a certificate validation callback, a credential or a cookie container.
 */
using System.Net;
using System.Net.Security;

namespace ValteMex.Orion.Core.Common.REST
{
	public interface IHttpClientFactory
	{
		IHttpClientWrapper CreateBasicHttpClient(bool useProxySettings);
		IHttpClientWrapper CreateBasicHttpClient(RemoteCertificateValidationCallback certificateValidationCallback, bool useProxySettings);
		IHttpClientWrapper CreateBasicHttpClient(NetworkCredential credential, RemoteCertificateValidationCallback certificateValidationCallback, bool useProxySettings);
		IHttpClientWrapper CreateBasicHttpClient(CookieContainer cookieContainer, bool useProxySettings);
	}
}
