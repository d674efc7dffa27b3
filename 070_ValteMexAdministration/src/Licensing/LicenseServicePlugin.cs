/*
 * Registers the license service as an admin service plugin, giving the base class the WCF helper,
 * the service instance, the name "LicenseService" and the "LicenseNetTcpBindingConfig" binding
 * configuration name.
 */
using JetBrains.Annotations;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.Licensing
{
    [UsedImplicitly]
    internal class LicenseServicePlugin : AdminServicePluginBase<ILicenseService>
    {
        public LicenseServicePlugin(IWcfHelper wcfHelper, ILicenseService service)
            : base(wcfHelper, service, "LicenseService", "LicenseNetTcpBindingConfig")
        {
        }
    }
}
