/*
 * Two POST endpoints reinstall or uninstall the Orion certificate by delegating to the certificate
 * provider. Each returns the base class's OkResponse once the provider call returns.
 */
using System.Net.Http;
using System.Web.Http;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.ErrorHandler;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/installer/orionCertificate")]
    public class OrionCertificateController : BaseApiController
    {
        private readonly IOrionCertificateProvider orionCertificateProvider;

        public OrionCertificateController(IHttpResponseAdapter httpResponseAdapter,
            IOrionCertificateProvider orionCertificateProvider) : base(httpResponseAdapter)
        {
            Require.NotNull(orionCertificateProvider, nameof(orionCertificateProvider));
            this.orionCertificateProvider = orionCertificateProvider;
        }

        [HttpPost, Route("reinstall")]
        public HttpResponseMessage ReinstallCertificate()
        {
            return HandleExecution(() =>
            {
                // If the provider throws, OkResponse is not reached and the exception goes to
                // HandleExecution.
                orionCertificateProvider.ReinstallCertificate();
                return OkResponse();
            });
        }

        [HttpPost, Route("uninstall")]
        public HttpResponseMessage UninstallCertificate()
        {
            return HandleExecution(() =>
            {
                orionCertificateProvider.UninstallCertificate();
                return OkResponse();
            });
        }
    }
}
