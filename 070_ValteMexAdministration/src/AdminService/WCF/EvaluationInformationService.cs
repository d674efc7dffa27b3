/*
 * Exposes evaluation lead data to WCF callers, mostly by forwarding to the lead info handler, and
 * records whether evaluation information should be sent. IsLackOfEvaluationInformation fetches the
 * lead info through GetEvaluationLeadInfo and treats it as sufficient when it has a DLUID or full
 * customer personal info. SetSendEvaluationInformation writes a True or False flag to the
 * registry, then stores the selected product names as JSON, or null when none are selected.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.EvaluationLead;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Registry;
using System;
using System.Linq;
using System.ServiceModel;
using Newtonsoft.Json;

namespace ValteMex.Administration.AdminService.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class EvaluationInformationService : IEvaluationInformationService
    {
        private readonly IEvaluationLeadInfoHandler evaluationLeadInfoHandler;
        private readonly IRegistryProvider registryProvider;
        private readonly ILogger logger;

        public EvaluationInformationService(IEvaluationLeadInfoHandler evaluationLeadInfoHandler, IRegistryProvider registryProvider, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(evaluationLeadInfoHandler, nameof(evaluationLeadInfoHandler));
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            this.evaluationLeadInfoHandler = evaluationLeadInfoHandler;
            this.registryProvider = registryProvider;
            logger = loggerFactory(GetType());
        }

        public EvaluationLeadInfo GetEvaluationLeadInfo()
        {
            // Every read goes through the handler's GetAndSyncStorage, including the read made
            // inside IsLackOfEvaluationInformation.
            return evaluationLeadInfoHandler.GetAndSyncStorage();
        }

        public void SetEvaluationLeadInfo(EvaluationLeadInfo evaluationLeadInfo)
        {
            evaluationLeadInfoHandler.Set(evaluationLeadInfo);
        }

        public void SetCustomerPersonalInfo(CustomerPersonalInfo evaluationLeadInfo)
        {
            evaluationLeadInfoHandler.SetCustomerPersonalInfo(evaluationLeadInfo);
        }

        /// <summary>
        /// Information is lacking when there is none at all, or when the DLUID is empty and the
        /// personal info is incomplete. For example, a null DLUID with full personal info gives
        /// false, while an empty DLUID with partial info gives true.
        /// </summary>
        public bool IsLackOfEvaluationInformation()
        {
            var evaluationInformation = GetEvaluationLeadInfo();
            var result = evaluationInformation == null ||
                                  (string.IsNullOrEmpty(evaluationInformation.DLUID) &&
                                     !evaluationInformation.CustomerPersonalInfo.IsFullInfo());
            logger.Debug($"IsLackOfEvaluationInformation result {result}.");

            return result;
        }

        /// <summary>
        /// A null array and an empty array both count as no selection: the registry gets "False"
        /// and SetDetails receives null. For example, ["A","B"] stores "True" and the JSON text
        /// ["A","B"]. The registry is written first, so if SetDetails throws, the flag has already
        /// changed.
        /// </summary>
        public void SetSendEvaluationInformation(string[] selectedEvalProducts)
        {
            var result = selectedEvalProducts != null && selectedEvalProducts.Any();

            logger.Debug($"SetSendEvaluationInformation called. Registry will be updated with {result} value.");

            registryProvider.SetValue("ValteMex\\Installer", "SendEvaluationInformation", result.ToString(), Microsoft.Win32.RegistryValueKind.String);
            string selectedEvalProductsToStore = result ? JsonConvert.SerializeObject(selectedEvalProducts) : null;
            evaluationLeadInfoHandler.SetDetails(selectedEvalProductsToStore);
            logger.Debug("EvaluationLeadInfo selected eval products updated with " + selectedEvalProductsToStore + " value.");
        }
    }
}
