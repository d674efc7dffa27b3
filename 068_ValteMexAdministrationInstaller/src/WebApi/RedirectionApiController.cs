/*
 * Builds and serves the URLs the installer UI uses to reach the deployment update page, the
 * centralized upgrade page and the license manager, and can launch the local web launcher.
 * updatePageRedirection answers with 302 Found to one of two pages, chosen by
 * IsMainInCuAndInstalling. The URL endpoints join the primary Orion website address from the
 * settings service with fixed paths. openCuPage starts the web launcher from the Orion install
 * path and points it back at updatePageRedirection.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.ErrorHandler;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.Common.WCF;
using SystemWrapper.Diagnostics;
using SystemInterface.Diagnostics;
using SystemInterface.IO;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Installer.Models;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/redirection")]
    public class RedirectionApiController : BaseApiController
    {
        /// <summary>
        /// These paths are appended to a scheme-and-server string, so each begins with a slash.
        /// </summary>
        const string swaUrl = "/Administration/ValteMex.Administration.CentralizedUpgrade.Web.centralized.html";
        const string orionUpdateUrl = "/ui/ha/deployment/update";
        const string licenseManagerUrl = "/apps/licensing/license-manager";
        const string WebLauncherFileName = "ValteMex.Weblauncher.exe";
        /// <summary>
        /// Points the launcher at this controller's updatePageRedirection route. The launched page
        /// therefore ends up wherever GetRedirectionUri points at that moment.
        /// </summary>
        const string WebLauncherArguments = "-url=/Administration/api/redirection/updatePageRedirection";
        public RedirectionApiController(ICurrentOrionConfiguration orionConfiguration, IHttpResponseAdapter httpResponseAdapter,
            IMainPollerSessionStateProvider mainPollerSessionStateProvider, IOrionSettingsService orionSettingsService, Func<Type, ILogger> loggerFactory, 
            IProcess process, IFile file) : base(httpResponseAdapter)
        {
            Require.NotNull(orionConfiguration, nameof(orionConfiguration));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(mainPollerSessionStateProvider, nameof(mainPollerSessionStateProvider));
            Require.NotNull(process, nameof(process));
            Require.NotNull(orionSettingsService, nameof(orionSettingsService));
            Require.NotNull(file, nameof(file));

            this.orionConfiguration = orionConfiguration;
            this.mainPollerSessionStateProvider = mainPollerSessionStateProvider;
            this.orionSettingsService = orionSettingsService;
            this.process = process;
            this.file = file;
            log = loggerFactory(GetType());
        }

        private readonly ILogger log;
        private readonly ICurrentOrionConfiguration orionConfiguration;
        private readonly IMainPollerSessionStateProvider mainPollerSessionStateProvider;
        private readonly IOrionSettingsService orionSettingsService;
        private readonly IProcess process;
        private readonly IFile file;

        [HttpGet, Route("updatePageRedirection")]
        public HttpResponseMessage GetUpdatePageRedirection()
        {
            return HandleExecution(() =>
            {
                var response = Request.CreateResponse(HttpStatusCode.Found);
                // Location is absolute, built from the server of the incoming request.
                response.Headers.Location = GetRedirectionUri();

                log.Debug($"Client will be redirected to: '{response.Headers.Location}'");

                return response;
            });
        }        
        
        [HttpGet, Route("getMainCuPageUrl")]
        public HttpResponseMessage GetMainCuPageUrl()
        {
            return HandleExecution(() =>
            {
                // This is plain concatenation: the service's address is followed directly by
                // /ui/ha/deployment/update, and no separator is added.
                var mainCuPageUrl = $"{orionSettingsService.GetPrimaryOrionWebsiteAddress()}{orionUpdateUrl}";
                log.Debug($"MainCuPageUrl: '{mainCuPageUrl}'");
                return Request.CreateResponse(HttpStatusCode.OK, mainCuPageUrl);
            });
        }

        [HttpGet, Route("getLicenseManagerPageUrl")]
        public HttpResponseMessage GetLicenseManagerPageUrl()
        {
            return HandleExecution(() =>
            {
                var licenseManagerPageUrl = $"{orionSettingsService.GetPrimaryOrionWebsiteAddress()}{licenseManagerUrl}";
                return Request.CreateResponse(HttpStatusCode.OK, licenseManagerPageUrl);
            });
        }

        [HttpGet, Route("openCuPage")]
        public HttpResponseMessage OpenCuPage()
        {
            return HandleExecution(() =>
            {
                try
                {
                    // The launcher is expected directly in the install folder; for example, an
                    // InstallPath of C:\App gives C:\App\ValteMex.Weblauncher.exe.
                    var webLauncherPath = System.IO.Path.Combine(this.orionConfiguration.InstallPath, WebLauncherFileName);
                    if (file.Exists(webLauncherPath))
                    {
                        var psi = new ProcessStartInfo(webLauncherPath, WebLauncherArguments);
                        // The same start info is set both on the wrapper and on its underlying
                        // process instance before Start.
                        process.StartInfo = new ProcessStartInfoWrap(psi);
                        process.ProcessInstance.StartInfo = psi;
                        process.Start();
                        log.Debug("Centralized upgrade shortcut launched");

                        return Request.CreateResponse(HttpStatusCode.OK);
                    }

                    // A missing launcher is logged and falls through to the 500 response below.
                    log.Error($"{WebLauncherFileName} was not found on path '{this.orionConfiguration.InstallPath}'.");
                }
                catch (Exception ex)
                {
                    // Exceptions are caught here, so a failed launch also ends as a 500 instead of
                    // reaching HandleExecution.
                    log.Error($"Error launching centralized upgrade shortcut: {ex.Message}");                
                }

                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            });
        }

        private Uri GetRedirectionUri()
        {
            var address = Request.RequestUri.GetComponents(UriComponents.SchemeAndServer, UriFormat.Unescaped);
            // While IsMainInCuAndInstalling is false, the client goes to the Orion update page.
            // Only while it is true does the client get the page under /Administration.
            if (!mainPollerSessionStateProvider.IsMainInCuAndInstalling()) 
            {
                return new Uri(address + orionUpdateUrl);
            }

            return new Uri(address + swaUrl);
        }
    }
}
