/*
 * Serves the installer's summary endpoint by putting together what the current installation
 * session will install, upgrade and require, plus which other Orion servers exist.
 * PrepareInstallationSummary checks that the session has a role, fetches the server list once
 * through GetAllOrionServers, and splits that list into additional web servers, polling engines
 * and high-availability servers. It then records whether this is a main-server installation and
 * whether a scalability engine installer path is available. As its last step it asks the close
 * handler to start finishing, so every successful summary request triggers that call.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.ErrorHandler;
using ValteMex.Administration.Installer.Services;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.Installer.WebApi.Models;

namespace ValteMex.Administration.Installer.WebApi
{
    /// <summary>
    /// Controller responsible for operations with installation summary.
    /// </summary>
    [RoutePrefix("api/installer")]
    public class InstallationSummaryController : BaseApiController
    {
        /// <summary>
        /// The constructor rejects null for all four of these, and they are only read after
        /// construction.
        /// </summary>
        private readonly IOrionServersProvider serversProvider;
        private readonly IInstallationSession installationSession;
        private readonly ICloseHandler closeHandler;
        private readonly IInstallerCopier installerCopier;

        /// <summary>
        /// Instantiates <see cref="InstallationSummaryController"/>.
        /// </summary>
        /// <param name="serversProvider">Provides <see cref="OrionServer"/>s</param>
        /// <param name="installationSession"><see cref="IInstallationSession"/> object instance.</param>
        /// <param name="closeHandler">Componentee responsible for finish handling</param>
        /// <param name="installerCopier">SE installer copier</param>
        /// <exception cref="ArgumentNullException">If <paramref name="serversProvider"/> is null.</exception>
        /// <exception cref="ArgumentNullException">If <paramref name="installationSession"/> is null.</exception>
        /// <exception cref="ArgumentNullException">If <paramref name="closeHandler"/> is null.</exception>
        /// <exception cref="ArgumentNullException">If <paramref name="installerCopier"/> is null.</exception>
        public InstallationSummaryController(
            IHttpResponseAdapter httpResponseAdapter,
            IOrionServersProvider serversProvider,
            IInstallationSession installationSession,
            ICloseHandler closeHandler,
            IInstallerCopier installerCopier)
            : base(httpResponseAdapter)
        {
            Require.NotNull(serversProvider, nameof(serversProvider));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(closeHandler, nameof(closeHandler));
            Require.NotNull(installerCopier, nameof(installerCopier));

            this.serversProvider = serversProvider;
            this.installationSession = installationSession;
            this.closeHandler = closeHandler;
            this.installerCopier = installerCopier;
        }

        /// <summary>
        /// Gets <see cref="InstallationSummary"/>.
        /// </summary>
        /// <returns><see cref="InstallationSummary"/>.</returns>
        [Route("summary")]
        public HttpResponseMessage GetInstallationSummary()
        {
            // The summary is built inside the delegate, so exceptions thrown while preparing it,
            // such as the missing-role one, are raised within HandleExecution.
            return HandleExecution(() =>
                Request.CreateResponse(
                    HttpStatusCode.OK,
                    this.PrepareInstallationSummary()
                )
            );
        }

        private InstallationSummary PrepareInstallationSummary()
        {
            // This check comes first, so when no role is set neither the servers provider nor the
            // installer copier is called.
            if (this.installationSession.InstallationRole == null)
            {
                throw new InstallationTypeNotLoadedException(
                    "Undetected Orion server type.");
            }

            // The list is fetched once and filtered three times below, so the provider is queried
            // at most once per request.
            var allOrionServers = this.GetAllOrionServers();

            var installationSummary = new InstallationSummary
            {
                InstalledProducts = this.installationSession.ProductsToInstall,
                UpgradedProducts = this.installationSession.ProductsToUpgrade,
                RebootRequired = this.installationSession.RebootRequired
            };

            // Additional websites are not filtered by high availability, so a high-availability
            // website appears both here and in HighAvailabilityServers.
            installationSummary.AdditionalWebServers = allOrionServers.Where(
                s => s.Type == OrionServerType.AdditionalWebsite).ToArray();

            installationSummary.Engines = GetPollingEngines(allOrionServers);

            installationSummary.HighAvailabilityServers  = allOrionServers.Where(
                s => s.IsHighAvailability).ToArray();

            // Any role other than a scalability engine counts as a main server installation.
            installationSummary.MainServerInstallation = !installationSession.InstallationRole.IsScalabilityEngine;

            // A null or empty source path both mean the installer is not cached.
            installationSummary.IsScalabilityEngineInstallerInCache =
                !string.IsNullOrEmpty(this.installerCopier.GetScalabilityEngineInstallerSourcePath());

            // This runs only once every summary field is set; an exception above skips it, and
            // each repeated GET calls it again.
            this.closeHandler.InitiateFinishAfterCwIsVisible();

            return installationSummary;
        }

        private OrionServer[] GetAllOrionServers()
        {
            // On a fresh installation the provider is not called, so the web server, engine and
            // high-availability lists all come out empty.
            if (this.installationSession.InstallationWorkflowType.IsFreshInstallation())
            {
                return new OrionServer[0];
            }

            return this.serversProvider.GetOrionServers().ToArray();
        }

        private static OrionServer[] GetPollingEngines(OrionServer[] orionServers)
        {
             // For example, three AdditionalPoller servers, one of them high availability, yield
             // two engines; that third one is listed only among the high-availability servers.
             return orionServers.Where(
                 s => (s.Type == OrionServerType.AdditionalPoller || s.Type == OrionServerType.AdditionalPoller) && !s.IsHighAvailability
                     ).ToArray();
        }
    }
}
