/*
 * Sends evaluation lead information through the injected sender over WCF. SendEvaluationLeadInfo
 * reads a registry flag. Only when the flag parses as true does it start the send on a background
 * task, clearing the flag after success. SendInstantEvaluationLeadInfo sends either for all
 * products or for one product id. Whatever the outcome, it then tells the registration form
 * handler that the form is finished.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.Win32;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Registration;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.AdminService.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class RegistrationService : IRegistrationService
    {
        private readonly IEvaluationInformationSender evaluationInformationSender;
        private readonly IRegistryProvider registryProvider;
        private readonly ILogger logger;
        private readonly IEvaluationLeadRegistrationFormRegistryProvider evaluationLeadLoginPageHandler;

        public RegistrationService(IEvaluationInformationSender evaluationInformationSender,
            IRegistryProvider registryProvider, 
            Func<Type, ILogger> loggerFactory, IEvaluationLeadRegistrationFormRegistryProvider evaluationLeadLoginPageHandler)
        {
            Require.NotNull(evaluationInformationSender, nameof(evaluationInformationSender));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(registryProvider, nameof(registryProvider));
            this.evaluationInformationSender = evaluationInformationSender;
            this.registryProvider = registryProvider;
            this.evaluationLeadLoginPageHandler = evaluationLeadLoginPageHandler;
            this.logger = loggerFactory(this.GetType());
        }

        public Task SendEvaluationLeadInfo()
        {
            // The default is false, so a missing registry value, or one bool.TryParse rejects such
            // as "yes", leaves sending off. "True" or "false" is accepted in any letter case.
            var sendEvaluationInformation = false;

            if (this.registryProvider.TryGetValueAsString(RegistryKeys.InstallerReg64Path, RegistryValueNames.SendEvaluationInformation, out var stringSendEvaluationInformation, true, RegistryHive.LocalMachine, RegistryView.Default))
            {
                bool.TryParse(stringSendEvaluationInformation, out sendEvaluationInformation);
            }

            this.logger.Debug($"{RegistryValueNames.SendEvaluationInformation} detected as {sendEvaluationInformation}.");

            if (sendEvaluationInformation)
            {
                // must not wait for this as it takes a long time and has its own timeouts
                return Task.Run(async () =>
                {
                    try
                    {
                        await this.evaluationInformationSender.SendEvaluationLeadInfo();
                        this.logger.Info(@"Evaluation information sent to registration service.");

                        // The flag is written as "False" only after a successful send, so a failed
                        // send leaves it set and a later call tries again.
                        this.registryProvider.SetValue("ValteMex\\Installer", "SendEvaluationInformation", false.ToString(), RegistryValueKind.String);
                        this.logger.Debug($@"SendEvaluationInformation flag set to false in registryProvider.");
                    }
                    catch (Exception ex)
                    {
                        this.logger.Error("Error while sending Evaluation information to SalesForce", ex);
                        // Rethrowing inside Task.Run faults the returned task instead of throwing
                        // on the calling thread.
                        throw;
                    }
                });
            }

            // When the flag is off or unreadable, nothing is sent and an already completed task is
            // returned.
            return Task.CompletedTask;
        }
        
        public async Task SendInstantEvaluationLeadInfo(string productId)
        {
            try
            {
                // if it is empty or null, it means that user pressed skip and we shall send evals for all products
                if (string.IsNullOrEmpty(productId))
                {
                    // ConfigureAwait(false) lets the continuation resume on a thread pool thread
                    // instead of a captured context.
                    await this.evaluationInformationSender.SendEvaluationLeadInfoForAllProducts().ConfigureAwait(false);
                }
                else
                {
                    await this.evaluationInformationSender.SendEvaluationLeadInfoForProduct(productId).ConfigureAwait(false);
                }

                this.logger.Info(@"Evaluation information sent to registration service.");
            }
            catch (Exception ex)
            {
                this.logger.Error("Error while sending Evaluation information to SalesForce", ex);
                throw;
            }
            finally
            {
                // This runs after success and after a logged failure alike, so the registration
                // form is marked finished even when sending throws.
                this.evaluationLeadLoginPageHandler.SetRegFormFinished();
            }
        }
    }
}
