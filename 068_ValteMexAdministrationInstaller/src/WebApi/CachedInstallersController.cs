/*
 * Web API controller under api/cached with one POST action, storeApeInstaller. It asks
 * IInstallerCopier to copy a package archive to the path in the request body and turns the
 * returned business status into an HTTP response.
 */
using System.Net.Http;
using System.Web.Http;

using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.ErrorHandler;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.Installer.WebApi.Models;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/cached")]
    public class CachedInstallersController : BaseApiController
    {
        private readonly IInstallerCopier installerCopier;

        public CachedInstallersController(IHttpResponseAdapter httpResponseAdapter, IInstallerCopier installerCopier)
            : base(httpResponseAdapter)
        {
            Require.NotNull(installerCopier, nameof(installerCopier));

            this.installerCopier = installerCopier;
        }

        [HttpPost]
        [Route("storeApeInstaller")]
        public HttpResponseMessage StoreScalabilityEngineInstaller(DestinationFilePath destinationFilePath)
        {
            // The copy runs inside the base class's HandleExecution.
            // HttpResponseAdapter.FromBusinessStatus turns the copier's status into the response
            // message.
            return HandleExecution(() => HttpResponseAdapter.FromBusinessStatus(installerCopier.CopyApePkgArchive(destinationFilePath.Path)));
        }
    }
}
