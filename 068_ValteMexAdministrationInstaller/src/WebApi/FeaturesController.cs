/*
 * Serves the installer feature list at api/installer/features/state. When the current installation
 * session is for a scalability engine, it returns an empty list and never consults the features
 * service. The session, the features service and the logger factory are checked for null at
 * construction, and the response adapter is passed to the base class.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.ErrorHandler;
using ValteMex.Administration.UpdateEngine.Features;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/installer/features")]

    public class FeaturesController : BaseApiController
    {
        private readonly IFeaturesService featuresService;
        private readonly ILogger logger;
        private readonly IInstallationSession installationSession;

        public FeaturesController(IFeaturesService featuresService, Func<Type, ILogger> loggerFactory, IHttpResponseAdapter httpResponseAdapter, IInstallationSession installationSession) : base(httpResponseAdapter)
        {          
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(featuresService, nameof(featuresService));
            Require.NotNull(installationSession, nameof(installationSession));

            this.featuresService = featuresService;
            this.installationSession = installationSession;
            logger = loggerFactory(GetType());
        }

        [Route("state")]
        [HttpGet]
        public HttpResponseMessage GetFeaturesState()
        {
            return HandleExecution(() =>
            {
                logger.Info("Loading features");
                // The role check runs before GetFeatures on every request, so a scalability engine
                // never reaches the features service at all.
                if (installationSession.InstallationRole.IsScalabilityEngine)
                {
                    return OkResponse(Enumerable.Empty<FeatureDetails>()); // Scalability engine does not have any setup tasks
                }

                // Whatever GetFeatures returns, including null or an empty collection, is wrapped
                // in the OK response without filtering.
                var result = featuresService.GetFeatures();
                return OkResponse(result);
            });
        }
    }
}
