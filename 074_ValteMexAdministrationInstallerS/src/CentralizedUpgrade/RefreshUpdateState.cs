/*
 * Calls the admin service to set the Main Poller's products as the target products, then logs a
 * confirmation. The factory places this operation first, before the session is created.
 */
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.ActiveDiagnosticsManager;
using SystemInterface;

namespace ValteMex.Administration.Installer.Silent.CentralizedUpgrade
{
    public class RefreshUpdateState : CentralizedUpgradeOperation
    {
        public RefreshUpdateState(ISwAdminProxyFactoryWrapper swAdminProxyFactoryWrapper, ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper, IAwaiter awaiter, IConsole console)
            : base(swAdminProxyFactoryWrapper, swAdminInternalProxyFactoryWrapper, awaiter, console)
        {
        }

        public override void Run()
        {
            // The lambda is a statement block that returns nothing, so no success flag comes back
            // to check.
            ExecuteServiceCall(service =>
            {
                service.SetMainPollerProductsAsTargetProducts();
            });
            LogMessage("Refreshed Centralized Upgrade state on Main Poller.");
        }
    }
}
