/*
 * Fetches one configured URI over HTTP and stores the raw response bytes as an entry in the
 * diagnostics zip. The constructor resolves the output name, the URI and a timeout. Run downloads
 * through a WebClient subclass that applies that timeout to each request it creates. Download
 * failures are logged with the definition file and line number rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using Microsoft.Extensions.Logging;
using ValteMex.Diags.Extensions.Common;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.DepInjectedClassWalker.IoC;
using IZipArchive = ValteMex.Diags.Extensions.Common.IZipArchive;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class RestApiCallTask : Task
    {
        public string OutputFile { get; }
        public string Uri { get; }
        private TimeSpan RestCallTimeout { get; }

        private static readonly ILogger log = Installer.GetLogger<RestApiCallTask>();

        public class TaskMetadata : TaskMetadata<RestApiCallTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
            {
                get { return new[] { new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "restapicall") }; }
            }
        }

        public RestApiCallTask(XmlNode node) : base(node)
        {
            OutputFile = GetAttribute(node, "OutputFile");
            Uri = GetAttribute(node, "Uri");

            // The timeout comes from the element's Timeout attribute, else the
            // DatabaseTimeoutSeconds app setting, else 30 seconds; with no attribute and a setting
            // of "45" the timeout is 45 seconds.
            var timeoutAttribute = GetAttribute(node, "Timeout", true);
            try
            {
                if (!int.TryParse(timeoutAttribute, NumberStyles.Any, CultureInfo.InvariantCulture, out var timeout))
                {
                    timeoutAttribute = ConfigurationManager.AppSettings["DatabaseTimeoutSeconds"];
                    if (!int.TryParse(timeoutAttribute, NumberStyles.Any, CultureInfo.InvariantCulture, out timeout))
                    {
                        timeout = 30; // default NPM diagnostics database timeout in seconds
                    }
                }

                // Both 0 and -1 mean no timeout; positive values are seconds.
                if (timeout == -1 || timeout == 0)
                {
                    RestCallTimeout = Timeout.InfiniteTimeSpan;
                }
                else if (timeout > 0)
                {
                    RestCallTimeout = TimeSpan.FromSeconds(timeout);
                }
            }
            catch (Exception e)
            {
                log.LogError(e.ToString());
            }
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            try
            {
                using (var webClient = new WebClientWithTimeout(RestCallTimeout))
                {
                    // The whole response is buffered in memory before it is handed to the zip as a
                    // stream.
                    var responseArray = webClient.DownloadData(Uri);
                    zipStream.AddStream(new MemoryStream(responseArray), OutputFile);
                }
            }
            catch (Exception e)
            {
                log.LogError($"Failed calling restapi query ({Description}).  {DiagnosticsFileInfo.FullName} (line {LineNumber}).  Error: {e}");
            }
        }

        private class WebClientWithTimeout : WebClient
        {
            private readonly TimeSpan _timeout;
            public WebClientWithTimeout(TimeSpan timeout)
            {
                _timeout = timeout;
            }

            /// <summary>
            /// Called for each request WebClient builds; applies the same limit to waiting for the
            /// response (Timeout) and to reading the body (ReadWriteTimeout).
            /// </summary>
            protected override WebRequest GetWebRequest(Uri address)
            {
                var request = base.GetWebRequest(address);
                if (request != null)
                {
                    // Timeout.InfiniteTimeSpan has TotalMilliseconds of -1, which casts to -1, the
                    // value HttpWebRequest treats as no timeout; 30 seconds becomes 30000.
                    request.Timeout = (int)_timeout.TotalMilliseconds;
                    ((HttpWebRequest)request).ReadWriteTimeout = (int)_timeout.TotalMilliseconds;
                }
                return request;
            }
        }
    }
}
