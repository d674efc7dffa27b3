/*
 * Builds HttpClient instances inside HttpClientWrapper objects, configured from an
 * IHttpClientConnectionSettings. HttpClientFactory only chooses a wrapper constructor, passing
 * along the settings it holds and whatever cookies, credentials or certificate callback the caller
 * gave. Every wrapper constructor follows the same order: store the settings, build a handler
 * (connection limit, certificate callback, optional proxy), attach cookies or credentials, then
 * create the HttpClient with the configured timeout. DefaultHttpClientConnectionSettings uses
 * TimeSpan.MinValue for both ServicePoint timeouts. ConfigureConnectionProperties treats that
 * value as "leave the ServicePoint value unchanged". It runs when SetBaseAddress is called or when
 * a caller invokes it directly.
 */
namespace ValteMex.Orion.Core.Common.REST
{
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using System.Threading.Tasks;
    using Configuration;
    using ValteMex.Orion.Security.Validation;
    using ValteMex.Orion.Core.Common.Validation;

    public class DefaultHttpClientConnectionSettings : IHttpClientConnectionSettings
    {
        private static DefaultHttpClientConnectionSettings instance;

        /// <summary>
        /// Created on first access and then reused, so the parameterless factory constructor shares
        /// one settings object.
        /// </summary>
        public static DefaultHttpClientConnectionSettings Instance => instance ?? (instance = new DefaultHttpClientConnectionSettings());

        /// <summary>
        /// MinValue is the marker ConfigureConnectionProperties checks, so by default the
        /// ServicePoint lease timeout is never overwritten.
        /// </summary>
        public TimeSpan ConnectionLeaseTimeout => TimeSpan.MinValue;

        public TimeSpan ConnectionMaxIdleTime => TimeSpan.MinValue;

        /// <summary>
        /// Read from the static each time the property is accessed, so a later change to
        /// DefaultConnectionLimit reaches handlers created afterwards.
        /// </summary>
        public int MaxConnectionsPerServer => ServicePointManager.DefaultConnectionLimit;

        /// <summary>
        /// One hundred seconds, the same as HttpClient's own default timeout.
        /// </summary>
        public TimeSpan HttpTimeout => TimeSpan.FromSeconds(100);

        private DefaultHttpClientConnectionSettings()
        {
        }
    }

    /// <summary>
    /// Factory class which creates an HttpClient
    /// </summary>
    public class HttpClientFactory : IHttpClientFactory
    {
        private readonly IHttpClientConnectionSettings connectionSettings;

        public HttpClientFactory()
        {
            this.connectionSettings = DefaultHttpClientConnectionSettings.Instance;
        }

        /// <summary>
        /// The settings are stored as given and are read later by every wrapper this factory
        /// creates.
        /// </summary>
        public HttpClientFactory(IHttpClientConnectionSettings connectionSettings)
        {
            this.connectionSettings = connectionSettings;
        }

        /// <summary>
        /// The wrapper keeps its default certificate callback, built from the Base validation
        /// policy.
        /// </summary>
        public IHttpClientWrapper CreateBasicHttpClient(bool useProxySettings)
        {
            return new HttpClientWrapper(this.connectionSettings, useProxySettings);
        }

        /// <summary>
        /// The caller's callback replaces the wrapper's default certificate callback.
        /// </summary>
        public IHttpClientWrapper CreateBasicHttpClient(
            RemoteCertificateValidationCallback certificateValidationCallback, bool useProxySettings)
        {
            return new HttpClientWrapper(this.connectionSettings, certificateValidationCallback, useProxySettings);
        }

        public IHttpClientWrapper CreateBasicHttpClient(NetworkCredential credential, RemoteCertificateValidationCallback certificateValidationCallback, bool useProxySettings)
        {
            return new HttpClientWrapper(this.connectionSettings, credential, certificateValidationCallback, useProxySettings);
        }

        /// <summary>
        /// Note the different argument order of this wrapper constructor; the default certificate
        /// callback stays in effect.
        /// </summary>
        public IHttpClientWrapper CreateBasicHttpClient(CookieContainer cookieContainer, bool useProxySettings)
        {
            return new HttpClientWrapper(cookieContainer, this.connectionSettings, useProxySettings);
        }
    }

    internal class HttpClientWrapper : IHttpClientWrapper
    {

        /// <summary>
        /// The <see cref="System.Net.Http.HttpClient"/> whose methods we are wrapping.
        /// </summary>
        private readonly HttpClient client;

        private readonly IHttpClientConnectionSettings connectionSettings;

        /// <summary>
        /// The field initializer runs before any constructor body, so the two constructors that
        /// take a callback overwrite this default and the other two keep it.
        /// </summary>
        private readonly RemoteCertificateValidationCallback certificateValidationCallback =
            new RemoteCertificateValidatorFactory(RemoteCertificateValidationSettings.Instance).CreateValidator(
                RemoteCertificateValidationPolicy.Base).Callback;

        public HttpClientWrapper(CookieContainer cookieContainer, IHttpClientConnectionSettings connectionSettings,
            bool useProxySettings)
        {
            // Settings must be assigned before CreateBaseHttpClientHandler, which reads
            // MaxConnectionsPerServer from them.
            this.connectionSettings = connectionSettings;
            var handler = this.CreateBaseHttpClientHandler(useProxySettings);
            // The cookie container is set on the handler before the HttpClient is built around it.
            handler.CookieContainer = cookieContainer;
            this.client = this.CreateHttpClient(handler);
        }

        public HttpClientWrapper(IHttpClientConnectionSettings connectionSettings, RemoteCertificateValidationCallback certificateValidationCallback, bool useProxySettings)
        {
            this.connectionSettings = connectionSettings;
            this.certificateValidationCallback = certificateValidationCallback;
            this.client = this.CreateHttpClient(this.CreateBaseHttpClientHandler(useProxySettings));
        }

        public HttpClientWrapper(IHttpClientConnectionSettings connectionSettings, NetworkCredential credential, RemoteCertificateValidationCallback certificateValidationCallback, bool useProxySettings)
        {
            this.connectionSettings = connectionSettings;
            this.certificateValidationCallback = certificateValidationCallback;

            var handler = this.CreateBaseHttpClientHandler(useProxySettings);
            // Credentials go on the handler, so they apply to every request this client sends.
            handler.Credentials = credential;

            this.client = this.CreateHttpClient(handler);
        }

        public HttpClientWrapper(IHttpClientConnectionSettings connectionSettings, bool useProxySettings)
        {
            this.connectionSettings = connectionSettings;
            this.client = this.CreateHttpClient(this.CreateBaseHttpClientHandler(useProxySettings));
        }

        public Task<HttpResponseMessage> GetAsync(string uri)
        {
            return this.client.GetAsync(uri);
        }

        public Task<HttpResponseMessage> GetAsync(Uri uri)
        {
            return this.client.GetAsync(uri);
        }

        public Task<HttpResponseMessage> PostAsync(string uri, HttpContent content)
        {
            return this.client.PostAsync(uri, content);
        }

        public Task<HttpResponseMessage> PostAsync(Uri uri, HttpContent content)
        {
            return this.client.PostAsync(uri, content);
        }

        public Task<HttpResponseMessage> PutAsync(Uri uri, HttpContent content)
        {
            return this.client.PutAsync(uri, content);
        }

        public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request)
        {
            return this.client.SendAsync(request);
        }

        public void SetBaseAddress(Uri uri)
        {
            this.client.BaseAddress = uri;
            // Besides setting the base address, applies the lease and idle timeouts to the
            // ServicePoint for this address.
            this.ConfigureConnectionProperties(uri.AbsoluteUri);
        }

        public void AddDefaultRequestHeader(string name, string value)
        {
            this.client.DefaultRequestHeaders.Add(name, value);
        }

        public void SetHttpTimeout(TimeSpan timeout)
        {
            // Replaces the timeout taken from the settings when the client was built.
            this.client.Timeout = timeout;
        }

        public void ConfigureConnectionProperties(string uriString)
        {
            // FindServicePoint returns the process-wide ServicePoint for the address, so these
            // values also affect other clients talking to the same endpoint.
            var servicePoint = ServicePointManager.FindServicePoint(new Uri(uriString));
            if (this.connectionSettings.ConnectionLeaseTimeout != TimeSpan.MinValue)
            {
                // Converted to whole milliseconds, e.g. a 5-minute lease becomes 300000; any
                // fractional millisecond is dropped by the cast.
                servicePoint.ConnectionLeaseTimeout = (int)this.connectionSettings.ConnectionLeaseTimeout.TotalMilliseconds;
            }

            if (this.connectionSettings.ConnectionMaxIdleTime != TimeSpan.MinValue)
            {
                servicePoint.MaxIdleTime = (int)this.connectionSettings.ConnectionMaxIdleTime.TotalMilliseconds;
            }
        }

        private HttpClient CreateHttpClient(HttpClientHandler handler)
        {
            // The timeout comes from settings and can later be changed through SetHttpTimeout.
            return new HttpClient(handler) { Timeout = this.connectionSettings.HttpTimeout };
        }

        private HttpClientHandler CreateBaseHttpClientHandler(bool useProxySettings)
        {
            var handler = new HttpClientHandler
            {
                MaxConnectionsPerServer = this.connectionSettings.MaxConnectionsPerServer,
                ServerCertificateCustomValidationCallback = (sender, certificate, chain, sslPolicyErrors) => this.certificateValidationCallback(sender, certificate, chain, sslPolicyErrors)
            };

            // A proxy is configured only when the caller asks for one and the global proxy
            // settings are not disabled; otherwise the handler keeps its default proxy behaviour.
            if (useProxySettings && !HttpProxySettings.Instance.IsDisabled)
            {
                if (HttpProxySettings.Instance.UseSystemDefaultProxy)
                {
                    // The system default proxy is used with the current process identity's
                    // credentials.
                    handler.UseDefaultCredentials = true;
                    handler.UseProxy = true;
                }
                else
                {
                    // An explicit proxy is built from the settings; default credentials are turned
                    // off so the process identity is not sent to it.
                    var orionProxySettings = HttpProxySettings.Instance.AsWebProxy();
                    handler.Proxy = orionProxySettings;
                    handler.PreAuthenticate = true;
                    handler.UseDefaultCredentials = false;
                }
            }

            return handler;
        }
    }
}
