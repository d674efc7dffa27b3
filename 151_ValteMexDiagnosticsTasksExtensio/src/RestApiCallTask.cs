/*
 * Downloads the response to one HTTP request and stores its raw bytes in the diagnostics zip. The
 * constructor reads the output name, the URI and a timeout in seconds from the XML node. Run
 * passes that timeout to a WebClient subclass, which applies it to each request it creates. A
 * failed call is logged with the definition file and line number, and nothing is added to the zip.
 */
using Microsoft.Extensions.Logging;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Pluggability.Contract;
using ValteMex.Pluggability.IoC;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class RestApiCallTask : Task
    {
        public class TaskMetadata : TaskMetadata<RestApiCallTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
                => new[] { new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "restapicall") };
        }
        private static readonly ILogger log = Installer.GetLogger<RestApiCallTask>();

        public RestApiCallTask(XmlNode node)
            : base(node)
        {
            OutputFile = GetAttribute(node, "OutputFile");
            Uri = GetAttribute(node, "Uri");

            var timeout = GetAttribute(node, "Timeout", true);
            try
            {
                // The timeout comes from the Timeout attribute, then from the
                // DatabaseTimeoutSeconds app setting, then defaults to 30. Example: with neither
                // one set, the timeout is 30 seconds.
                if (!int.TryParse(timeout, NumberStyles.Any, CultureInfo.InvariantCulture, out var timeoutSec))
                {
                    timeout = ConfigurationManager.AppSettings["DatabaseTimeoutSeconds"];
                    if (!int.TryParse(timeout, NumberStyles.Any, CultureInfo.InvariantCulture, out timeoutSec))
                    {
                        timeoutSec = 30;
                    }
                }

                // Both 0 and -1 seconds mean wait without limit.
                if (timeoutSec == Timeout.Infinite || timeoutSec == 0)
                {
                    RestCallTimeout = Timeout.InfiniteTimeSpan;
                } else
                if (timeoutSec > 0)
                {
                    RestCallTimeout = TimeSpan.FromSeconds(timeoutSec);
                }
            }
            catch (Exception ex)
            {
                log.LogError(ex.ToString());
            }
        }

        public string OutputFile { get; }

        public string Uri { get; }

        TimeSpan RestCallTimeout { get; }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            try
            {
                using (var client = new WebClientWithTimeout(RestCallTimeout))
                {
                    var data = client.DownloadData(Uri);

                    // The whole response is held in memory before it is handed to the zip under
                    // OutputFile.
                    zipStream.AddStream(new MemoryStream(data), OutputFile);
                }
            }
            catch (Exception ex)
            {
                log.LogError($"Failed calling restapi query ({Description}).  {DiagnosticsFileInfo.FullName} (line {LineNumber}).  Error: {ex}");
            }
        }

        private class WebClientWithTimeout : WebClient
        {
            private readonly TimeSpan _timeout;

            public WebClientWithTimeout(TimeSpan timeout)
            {
                _timeout = timeout;
            }

            protected override WebRequest GetWebRequest(System.Uri address)
            {
                var request = base.GetWebRequest(address);
                if (request != null)
                {
                    // For the infinite span, TotalMilliseconds is -1, which WebRequest treats as
                    // no timeout, while 30 seconds becomes 30000 ms. ReadWriteTimeout also limits
                    // each read from the response stream.
                    request.Timeout = (int) _timeout.TotalMilliseconds;
                    ((HttpWebRequest) request).ReadWriteTimeout = (int) _timeout.TotalMilliseconds;
                }
                return request;
            }
        }
    }
}
