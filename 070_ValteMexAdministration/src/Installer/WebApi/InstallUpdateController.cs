/*
 * Exposes a Web API GET endpoint at api/installupdate/status that reports the main server's
 * install and update state. The controller asks the installer facade to configure the main server
 * installation with default parameters and no cancellation. It logs the resulting status, the
 * automatic-update flag, the product setup status and the available products, and returns the
 * state with HTTP 200. Exceptions are logged and rethrown, so Web API produces the error response.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Web.Http;
using JetBrains.Annotations;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/installupdate")]
    public class InstallUpdateController : ApiController
    {
        private readonly IInstallerFacade installerFacade;
        private readonly ITranslator translator;
        private readonly ILogger logger;

        [UsedImplicitly]
        public InstallUpdateController(IInstallerFacade installerFacade, ITranslator translator, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(installerFacade, nameof(installerFacade));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.installerFacade = installerFacade;
            this.translator = translator;
            logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Determines the status of the administration package update and installation of given products on the server.
        /// </summary>
        [HttpGet]
        [Route("status")]

        public HttpResponseMessage GetStatus()
        {
            // Any exception from the calculation propagates out of the action, so 200 is sent only
            // for a successful result.
            var status = CalculateInstallAndUpdateState();
            return Request.CreateResponse(HttpStatusCode.OK, status);
        }

        private InstallAndUpdateState CalculateInstallAndUpdateState()
        {
            try
            {
                // With CancellationToken.None the calculation cannot be cancelled from this
                // controller once started.
                var status = installerFacade.ConfigureMainServerInstallation(
                    InstallAndUpdateStateParameters.Default,
                    CancellationToken.None);
                logger.Info($"Calculated install and update state, Status: {status.Status}, " +
                            $"IsAutomaticUpdatePossible: {status.IsAutomaticUpdatePossible}");
                logger.Info($"Product setup status: {status.ProductsSetupStatus}");
                // Each product is rendered as Id:Version and joined with ", ", e.g. "A:1.0,
                // B:2.0"; an empty list logs an empty string.
                logger.Info($"Products available to install: {string.Join(", ", status.ProductsAvailableToInstall.Select(x => x.Id + ":" + x.Version))}");

                return status;
            }
            catch (ProductsNotFoundInProductCatalogException ex)
            {
                // Translate runs with the translator before the exception is logged and rethrown,
                // so both the log and the caller see it after translation.
                ex.Translate(translator);
                logger.Error("Error while calculating install and update state", ex);
                throw;
            }
            catch (Exception ex)
            {
                logger.Error("Error while calculating install and update state", ex);
                throw;
            }
        }
    }
}
