/*
 * Starts the update check on the installation session, then blocks until every server in the
 * UpdatesCheck stage has stopped, and prints a completion line afterwards.
 */
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.Common.WCF;
using ServiceModelException = System.ServiceModel.FaultException<ValteMex.Administration.Contract.Exceptions.CustomAggregateException>;
using SystemInterface;
using ValteMex.Administration.Utils.System;

namespace ValteMex.Administration.Installer.Silent.CentralizedUpgrade
{
    public class CheckForUpgrades : CentralizedUpgradeOperation
    {
        public CheckForUpgrades(ISwAdminProxyFactoryWrapper swAdminProxyFactoryWrapper, ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper, IAwaiter awaiter, IConsole console)
            : base(swAdminProxyFactoryWrapper, swAdminInternalProxyFactoryWrapper, awaiter, console)
        {}

        public override void Run()
        {
            try
            {
                ExecuteServiceCall(service => service.CheckForUpdates());
            }
            catch (ServiceModelException)
            {
                // for centralized upgrades we need to proceed even if some currently installed products are unsupported
            }

            // Reached even when CheckForUpdates faulted; StageFinished may throw
            // NothingToUpgradeException from here, in which case the completion line is not
            // printed.
            AwaitState(session => StageFinished(session, OrionServerStage.UpdatesCheck));
            LogMessage("Update check completed.");
        }
    }
}
