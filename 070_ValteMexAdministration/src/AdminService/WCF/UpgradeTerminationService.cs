/*
 * Exposes the upgrade process terminator over WCF. Terminate forwards the call and returns the
 * terminator's bool result unchanged, and a single instance serves concurrent calls.
 */
using System.ServiceModel;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.AdminService.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class UpgradeTerminationService : IUpgradeTerminationService
    {
        private readonly IUpgradeProcessTerminator upgradeProcessTerminator;

        public UpgradeTerminationService(IUpgradeProcessTerminator upgradeProcessTerminator)
        {
            // The dependency is checked with Require.NotNull when the service is constructed,
            // before any call can reach Terminate.
            Require.NotNull(upgradeProcessTerminator, nameof(upgradeProcessTerminator));

            this.upgradeProcessTerminator = upgradeProcessTerminator;
        }

        public bool Terminate()
        {
            return this.upgradeProcessTerminator.Terminate();
        }
    }
}
