// Stand-in for the sender of evaluation leads to the maker's registration (sales) service, which
// no part holds: it sends nothing and logs each request, so the registration jobs run.
using System;
using System.Threading.Tasks;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Registration
{
    internal class EvaluationInformationSender : IEvaluationInformationSender
    {
        private readonly ILogger logger;

        public EvaluationInformationSender(Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            logger = loggerFactory(GetType());
        }

        public Task SendEvaluationLeadInfo()
        {
            return NotSent("evaluation lead information");
        }

        public Task SendEvaluationLeadInfoForProduct(string productId)
        {
            return NotSent($"evaluation lead information for product {productId}");
        }

        public Task SendEvaluationLeadInfoForAllProducts()
        {
            return NotSent("evaluation lead information for all products");
        }

        public Task ResendFailedEvaluationLeadInfoMessages()
        {
            return NotSent("failed evaluation lead messages");
        }

        private Task NotSent(string what)
        {
            logger.Info($"No registration service is available here; {what} not sent.");
            return Task.CompletedTask;
        }
    }
}
