/*
 * Downloads a file over either a WCF channel or HTTP, choosing the order from three boolean app
 * settings read once at construction, where a missing or unparsable value counts as false.
 * Progress events from both inner downloaders are forwarded through one ProgressChanged event.
 * When WCF is preferred and fails, a shared control flag is raised so later WCF-preferred
 * downloads sharing that control go straight to HTTP. The HTTP address is built from a
 * configurable template whose leading {Server} token is replaced with the primary website URI.
 */
using System;
using System.Configuration;
using System.Threading.Tasks;
using ValteMex.Administration.Common.Utils;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using SystemInterface.IO;

namespace ValteMex.Administration.Downloader
{
    public class UniversalDownloader : IUniversalDownloader
    {
        /// <summary>
        /// Default used when the DownloadPackageWebAddressTemplate app setting is absent; the
        /// {Server} token is recognised only at the very start of a template.
        /// </summary>
        private const string DownloadPackageWebAddressTemplate = "{Server}/installers";
        
        private readonly ILogger Logger;
        private readonly bool DownloadPackageDisableProxy;
        private readonly bool DownloadPackageWebOnly;
        private readonly bool DownloadPackagePreferWcf;

        private readonly IWcfDownloader WcfDownloader;
        private readonly IWebDownloader WebDownloader;
        private readonly IOrionWebConfiguration OrionWebConfiguration;
        private readonly IWebDownloaderAuthentication DownloaderAuthentication;
        private readonly IDownloaderControl DownloaderControl;
        private readonly IPath PathUtils;

        public UniversalDownloader(IWcfDownloader wcfDownloader,
            IWebDownloader webDownloader,
            IWebDownloaderAuthentication downloaderAuthentication,
            IOrionWebConfiguration orionWebConfiguration,
            IDownloaderControl downloaderControl,
            IPath pathUtils,
            Func<Type, ILogger> loggerFactory)
        {
            WcfDownloader = wcfDownloader ?? throw new ArgumentNullException(nameof(wcfDownloader));
            WebDownloader = webDownloader ?? throw new ArgumentNullException(nameof(webDownloader));
            DownloaderAuthentication = downloaderAuthentication ?? throw new ArgumentNullException(nameof(downloaderAuthentication));
            OrionWebConfiguration = orionWebConfiguration ?? throw new ArgumentNullException(nameof(orionWebConfiguration));
            DownloaderControl = downloaderControl ?? throw new ArgumentNullException(nameof(downloaderControl));
            PathUtils = pathUtils ?? throw new ArgumentNullException(nameof(pathUtils));
            Logger = loggerFactory?.Invoke(GetType()) ?? throw new ArgumentNullException(nameof(loggerFactory));

            // The handlers are removed again in Dispose. The original sender is forwarded, so
            // listeners can tell which inner downloader reported.
            WcfDownloader.ProgressChanged += InnerEventHandler;
            WebDownloader.ProgressChanged += InnerEventHandler;

            var disableProxy = ConfigurationManager.AppSettings["DownloadPackageDisableProxy"];
            // bool.TryParse accepts only "true" or "false", ignoring case and surrounding
            // whitespace, so values such as "1" or "yes" leave the flag false.
            DownloadPackageDisableProxy = bool.TryParse(disableProxy, out var parsedDisableProxy) && parsedDisableProxy;

            var webOnly = ConfigurationManager.AppSettings["DownloadPackageWebOnly"];
            DownloadPackageWebOnly = bool.TryParse(webOnly, out var parsedWebOnly) && parsedWebOnly;

            var preferWcf = ConfigurationManager.AppSettings["DownloadPackagePreferWcf"];
            DownloadPackagePreferWcf = bool.TryParse(preferWcf, out var parsedPreferWcf) && parsedPreferWcf;
        }

        private void InnerEventHandler(object sender, ProgressChangedEventArgs args)
        {
            ProgressChanged?.Invoke(sender, args);
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public Task<ProgressStatus> DownloadFile(Uri url, string destination)
        {
            return DownloadFile(new DownloaderArguments(url, destination));
        }

        public async Task<ProgressStatus> DownloadFile(DownloaderArguments arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException(nameof(arguments));
            }

            // WebOnly skips only the WCF-first attempt; whether an HTTP failure still falls back
            // to WCF is decided by DownloadPackagePreferWcf further down.
            if (DownloadPackageWebOnly)
            {
                Logger.InfoFormat($"{nameof(DownloadPackageWebOnly)} is true, skipping WCF");
            }
            else if (DownloadPackagePreferWcf)
            {
                if (DownloaderControl.ForceFallback)
                {
                    Logger.Info("WCF Download Failed in current chain, skipping WCF");
                }
                else
                {
                    // Starting from Failed makes the exception filter true for any exception from
                    // the WCF call, because the assignment never happens when the await throws;
                    // the error is logged and control moves on to HTTP.
                    var wcfStatus = ProgressStatus.Failed;
                    try
                    {
                        wcfStatus = await WcfDownloader.DownloadFile(arguments).ConfigureAwait(false);
                    }
                    catch (Exception e) when (wcfStatus == ProgressStatus.Failed)
                    {
                        Logger.Error("WCF Download Error, Downloads will fallback to HTTP", e);
                    }

                    // Any status other than Failed is returned as it is, without trying HTTP.
                    if (wcfStatus != ProgressStatus.Failed)
                    {
                        Logger.DebugFormat("WCF Download {0}.", wcfStatus);
                        return wcfStatus;
                    }

                    Logger.WarnFormat("WCF Download {0}, Downloads will fallback to HTTP", wcfStatus);
                    // Reached on both a Failed result and a caught exception, so later
                    // WCF-preferred calls sharing this control skip WCF.
                    DownloaderControl.ForceFallback = true;
                }
            }

            var webStatus = ProgressStatus.Failed;
            try
            {
                webStatus = await DownloadFileFromWeb(arguments).ConfigureAwait(false);
            }
            catch (Exception e) when (!DownloadPackagePreferWcf)
            {
                Logger.Error("HTTP Download Error, Downloads will fallback to WCF", e);
            }

            // Example: with PreferWcf false and HTTP returning Failed, control falls through to
            // the WCF retry; with PreferWcf true, that Failed status is returned as the result.
            if (DownloadPackagePreferWcf || webStatus != ProgressStatus.Failed)
            {
                Logger.DebugFormat("HTTP Download {0}.", webStatus);
                return webStatus;
            }

            Logger.WarnFormat("HTTP Download {0}, Downloads will fallback to WCF", webStatus);
            DownloaderControl.ForceFallback = true;
            // No catch around this last attempt, so a WCF exception here reaches the caller.
            return await WcfDownloader.DownloadFile(arguments).ConfigureAwait(false);
        }

        private async Task<ProgressStatus> DownloadFileFromWeb(DownloaderArguments arguments)
        {
            var downloadPackageWebAddressTemplate = ConfigurationManager.AppSettings["DownloadPackageWebAddressTemplate"];
            var template = downloadPackageWebAddressTemplate ?? DownloadPackageWebAddressTemplate;

            string downloadUrlBase;
            // Example: the default template with a primary site URI ending in a slash drops that
            // slash first, then prepends it to "/installers", so no double slash appears. The
            // match ignores case.
            if (template.StartsWith("{Server}", StringComparison.OrdinalIgnoreCase))
            {
                var serverUrl = OrionWebConfiguration.GetPrimaryWebsiteUri().TrimEnd('/');
                downloadUrlBase = template.Remove(0, "{Server}".Length).Insert(0, serverUrl);
            }
            else
            {
                downloadUrlBase = template;
            }

            var destination = arguments.Destination;
            // A trailing slash is forced on the base so the file name is appended instead of
            // replacing the last path segment. Only the destination's file name is used; the
            // caller's URL plays no part in the HTTP address.
            var downloadUrl = new Uri(new Uri(downloadUrlBase.TrimEnd('/') + "/"), PathUtils.GetFileName(destination));

            // Only the completion callback is taken from the caller's arguments. The proxy switch
            // comes from configuration, and the cookie list holds the latest authentication cookie
            // instead of the caller's cookies.
            var settings = new DownloaderArguments(downloadUrl, destination, arguments.Complete)
            {
                DisableProxy = DownloadPackageDisableProxy,
                Cookies = { DownloaderAuthentication.GetLatestCookie() }
            };

            return await WebDownloader.DownloadFile(settings).ConfigureAwait(false);
        }

        /// <summary>
        /// Both downloaders are cancelled, whichever one is running.
        /// </summary>
        public void Cancel()
        {
            WcfDownloader.Cancel();
            WebDownloader.Cancel();
        }

        public void Dispose()
        {
            // Handlers are detached inside the using blocks, then the downloaders are disposed on
            // exit, WebDownloader first and WcfDownloader second.
            using (WcfDownloader)
            using (WebDownloader)
            {
                WcfDownloader.ProgressChanged -= InnerEventHandler;
                WebDownloader.ProgressChanged -= InnerEventHandler;
            }
        }
    }
}
