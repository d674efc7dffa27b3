/*
 * Exposes HTTP endpoints under api/centralized/evaluationInformation that pass evaluation lead
 * data between the caller and remote service proxies. Each action runs its body through the base
 * class's HandleExecution. It creates a fresh proxy inside a using block, so the proxy is disposed
 * once per request, and it answers with OkResponse. The read action joins the stored lead info
 * with static lookup lists of countries and states. The write actions pass the request body
 * straight to the evaluation information service, while instant lead sending goes through the
 * registration service proxy and waits for its task to finish.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.DataProviders.EvaluationLead;
using ValteMex.Administration.Installer.ErrorHandler;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/centralized/evaluationInformation")]
    public class EvaluationInformationApiController : BaseApiController
    {
        /// <summary>
        /// Factory for the evaluation information service proxy, which every action except instant
        /// lead sending uses.
        /// </summary>
        private readonly ISwAdminInternalProxyFactoryWrapper proxyFactoryWrapperInternal;
        /// <summary>
        /// Factory for the registration service proxy, used only by
        /// SendInstantEvaluationLeadForProduct.
        /// </summary>
        private readonly ISwAdminProxyFactoryWrapper proxyFactoryWrapper;
        private readonly ILogger log;

        public EvaluationInformationApiController(
            IHttpResponseAdapter httpResponseAdapter,
            ISwAdminInternalProxyFactoryWrapper proxyFactoryWrapperInternal,
            ISwAdminProxyFactoryWrapper proxyFactoryWrapper,
            Func<Type, ILogger> loggerFactory)
            : base(httpResponseAdapter)
        {
            Require.NotNull(proxyFactoryWrapperInternal, nameof(proxyFactoryWrapperInternal));
            Require.NotNull(proxyFactoryWrapper, nameof(proxyFactoryWrapper));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.proxyFactoryWrapperInternal = proxyFactoryWrapperInternal;
            this.proxyFactoryWrapper = proxyFactoryWrapper;
            // The logger is created once per controller instance and tagged with the runtime type,
            // so a subclass would log under its own type.
            log = loggerFactory(GetType());
        }

        [HttpGet]
        [Route("getEvaluationInformation")]
        public HttpResponseMessage GetEvaluationInformation()
        {
            return HandleExecution(() =>
            {
                using (IEvaluationInformationServiceProxy proxy = proxyFactoryWrapperInternal.CreateEvaluationInformationServiceProxy())
                {
                    // A null reply from the service becomes an empty EvaluationLeadInfo, so the
                    // lookup lists below can still be attached and the client always gets an
                    // object.
                    var evaluationInformation = proxy.GetEvaluationLeadInfo() ?? new EvaluationLeadInfo();
                    // Only the keys of the country dictionary are sent, so the client receives the
                    // country entries without their mapped values.
                    evaluationInformation.CountryItems = EvaluationLeadInfoStaticDataProvider.GetCountries().Keys.ToArray();
                    evaluationInformation.AustraliaStateItems = EvaluationLeadInfoStaticDataProvider.GetAustraliaStates();
                    evaluationInformation.CanadaStateItems = EvaluationLeadInfoStaticDataProvider.GetCanadaStates();
                    evaluationInformation.IndiaStateItems = EvaluationLeadInfoStaticDataProvider.GetIndiaStates();
                    evaluationInformation.UnitedKingdomStateItems = EvaluationLeadInfoStaticDataProvider.GetUnitedKingdomStates();
                    return OkResponse(evaluationInformation);
                }
            });
        }

        [HttpPost]
        [Route("setEvaluationInformation")]
        public HttpResponseMessage SetEvaluationInformation(CustomerPersonalInfo evaluationInformation)
        {
            log.Info("Requested set Evaluation Information");

            return HandleExecution(() =>
            {
                using (IEvaluationInformationServiceProxy proxy = proxyFactoryWrapperInternal.CreateEvaluationInformationServiceProxy())
                {
                    // The body is forwarded as received, with no validation at this layer, so a
                    // null body is passed on to the service unchanged.
                    proxy.SetCustomerPersonalInfo(evaluationInformation);
                    return OkResponse();
                }
            });
        }
        
        [HttpGet]
        [Route("getIsLackOfEvaluationInformation")]
        public HttpResponseMessage IsLackOfEvaluationInformation()
        {
            log.Info("Requested set Evaluation Information");

            return HandleExecution(() =>
            {
                using (IEvaluationInformationServiceProxy proxy = proxyFactoryWrapperInternal.CreateEvaluationInformationServiceProxy())
                {
                    // The service's answer is wrapped in the OK response as it is, without any
                    // change.
                    return OkResponse(proxy.IsLackOfEvaluationInformation());
                }
            });
        }

        [HttpPost]
        [Route("setSendEvaluationInformation")]
        public HttpResponseMessage SetSendEvaluationInformation(string[] selectedEvalProducts)
        {
            log.Info("Requested set Evaluation Information");

            return HandleExecution(() =>
            {
                using (IEvaluationInformationServiceProxy proxy = proxyFactoryWrapperInternal.CreateEvaluationInformationServiceProxy())
                {
                    // The selected product list goes to the service unchanged, including when it
                    // is null or empty.
                    proxy.SetSendEvaluationInformation(selectedEvalProducts);

                    return OkResponse();
                }
            });
        }

        [HttpPost]
        [Route("sendInstantEvaluationLeadForProduct")]
        public HttpResponseMessage SendInstantEvaluationLeadForProduct([FromBody]string productId)
        {
            return HandleExecution(() =>
            {
                using (IRegistrationServiceProxy proxy = proxyFactoryWrapper.CreateRegistrationServiceProxy())
                {
                    // Blocks the request thread until the async send completes.
                    // GetAwaiter().GetResult() rethrows the original exception rather than an
                    // AggregateException, so a failed send surfaces as its own exception type.
                    proxy.SendInstantEvaluationLeadInfo(productId).GetAwaiter().GetResult();
                }

                // Unlike the other actions, the response is built after the using block ends, so
                // the proxy is already disposed at this point.
                return OkResponse();
            });
        }
    }
}
