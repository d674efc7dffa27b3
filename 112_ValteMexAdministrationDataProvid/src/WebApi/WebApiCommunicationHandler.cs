using System;
using System.IO;
using System.Net;
using ValteMex.Administration.Common.ObjectModel.Proxy;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders.WebApi
{
    /// <summary>
    /// Sends GET requests to the product web API through the request factory (and so through its
    /// proxy settings). Whether the server answered is recorded in the host configuration's
    /// HasInternetConnection, which InternetConnectionChecker reports.
    /// </summary>
    public class WebApiCommunicationHandler : IWebApiCommunicationHandler
    {
        private readonly IRequestFactory requestFactory;
        private readonly IHostConfiguration hostConfiguration;

        public WebApiCommunicationHandler(IRequestFactory requestFactory, IHostConfiguration hostConfiguration)
        {
            Require.NotNull(requestFactory, nameof(requestFactory));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));

            this.requestFactory = requestFactory;
            this.hostConfiguration = hostConfiguration;
        }

        /// <summary>
        /// Milliseconds; 15 seconds unless set, as for the catalog downloads elsewhere.
        /// </summary>
        public int Timeout { get; set; } = 15000;

        public HttpWebResponse GetResponseFromServer(string endpoint)
        {
            HttpWebRequest request = requestFactory.CreateRequest(new Uri(endpoint));
            request.Timeout = Timeout;

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response == null)
            {
                // No answer at all: the server cannot be reached.
                hostConfiguration.HasInternetConnection = false;
                throw;
            }
            catch (WebException)
            {
                // The server answered, with an error status.
                hostConfiguration.HasInternetConnection = true;
                throw;
            }

            hostConfiguration.HasInternetConnection = true;
            return response;
        }

        public string ReadResponseTextContent(HttpWebResponse response)
        {
            Require.NotNull(response, nameof(response));

            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
