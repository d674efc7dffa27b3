/*
 * Reports the installer ID, email and selected product IDs to a web API as a JSON POST. The public
 * method gathers these from options and the installation session. The private overload validates
 * them, writes the ID to the registry and serializes them, and CallWebService sends the body.
 * Nothing happens without an installer ID, and no request is made when the API URL is blank.
 */
using Newtonsoft.Json;
using ValteMex.Administration.Common.ObjectModel.Proxy;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Utils.Registry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Microsoft.Win32;

namespace ValteMex.Administration.InstallExecutor
{
    public class InstallerDbWebApiClient : IInstallerDbWebApiClient
    {
        private readonly IRequestFactory requestFactory;
        private readonly IInstallationSession installationSession;
        private readonly IOptions options;
        private readonly IRegistryProvider registryProvider;

        public InstallerDbWebApiClient(IRequestFactory requestFactory, IOptions options, IInstallationSession installationSession, IRegistryProvider registryProvider)
        {
            Require.NotNull(requestFactory, "requestFactory");
            this.requestFactory = requestFactory;
            this.options = options;
            this.installationSession = installationSession;
            this.registryProvider = registryProvider;
        }

        public void UpdateInstallationStatus()
        {
            // Product IDs are collected into a list before serialization, so the JSON gets a plain
            // array of IDs.
            UpdateInstallationStatus(options.OipNumber, options.OipEmail, installationSession.ProductsToInstall.Select(p => p.Id).ToList());
        }

        private void UpdateInstallationStatus(string installerId, string emailAddress, IEnumerable<string> selectedProducts)
        {
            // An empty installer ID skips both the registry write and the web call.
            if (string.IsNullOrEmpty(installerId))
            {
                return;
            }

            // Json.NET keeps these property names as written, giving
            // {"InstId":…,"Email":…,"Products":[…]}. A null email is serialized as null.
            var installationStatsRequest = new
            {
                InstId = installerId,
                Email = emailAddress,
                Products = selectedProducts
            };

            // The registry write comes before the web call, so the value stays even when the URL
            // is blank or the request throws.
            registryProvider.SetValue("ValteMex\\InstallerNumber", "InstallerNumber", installerId, RegistryValueKind.String);

            var body = JsonConvert.SerializeObject(installationStatsRequest);

            CallWebService(body);
        }

        private void CallWebService(string body)
        {
            // A blank or whitespace URL returns silently, leaving only the registry value as a
            // trace.
            if (string.IsNullOrWhiteSpace(options.InstallerDbApiUrl))
            {
                return;
            }

            var uri = new Uri(options.InstallerDbApiUrl);
            var request = requestFactory.CreateRequest(uri);
            request.Method = "POST";
            // Timeout is in milliseconds: 15 * 1000 = 15 seconds.
            request.Timeout = 15 * 1000;
            request.ContentType = "application/json";
            byte[] data = Encoding.UTF8.GetBytes(body);
            // Length is the UTF-8 byte count, not the character count; "é" counts as 2 bytes.
            request.ContentLength = data.Length;
            using (var writeStream = request.GetRequestStream())
            {
                writeStream.Write(data, 0, data.Length);
            }

            // A response that is not an HttpWebResponse becomes null and is treated as failure.
            // The using block disposes the response either way.
            using (var response = request.GetResponse() as HttpWebResponse)
            {
                // Only status 200 passes; any other code, such as 204, throws.
                if (response == null || response.StatusCode != HttpStatusCode.OK)
                {
                    throw new InvalidOperationException(string.Format("Cannot read content from webapi '{0}'; status code '{1}'.", uri, response?.StatusCode));
                }
            }
        }
    }
}
