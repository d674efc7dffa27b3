/*
 * Wraps HTTP access behind async GET, POST, PUT and Send calls that return HttpResponseMessage. It
 * also has setters for the base address, default request headers and timeout, plus a method that
 * configures connection properties from a URI string.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace ValteMex.Orion.Core.Common.REST
{
	public interface IHttpClientWrapper
	{
		Task<HttpResponseMessage> GetAsync(string uri);
		Task<HttpResponseMessage> GetAsync(Uri uri);
		Task<HttpResponseMessage> PostAsync(string uri, HttpContent content);
		Task<HttpResponseMessage> PostAsync(Uri uri, HttpContent content);
		Task<HttpResponseMessage> PutAsync(Uri uri, HttpContent content);
		Task<HttpResponseMessage> SendAsync(HttpRequestMessage request);
		void SetBaseAddress(Uri uri);
		void AddDefaultRequestHeader(string name, string value);
		void SetHttpTimeout(TimeSpan timeout);
		void ConfigureConnectionProperties(string uriString);
	}
}
