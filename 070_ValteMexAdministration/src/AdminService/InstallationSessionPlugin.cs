/*
 * Admin plugin for IInstallationSessionService, using the "InstallationSessionNetTcpBindingConfig"
 * name, that also registers the given IServerStandbyStatusWatcher.
 */
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class InstallationSessionPlugin : AdminServicePluginBase<IInstallationSessionService>
    {
        public InstallationSessionPlugin(IWcfHelper wcfHelper, IInstallationSessionService service, IServerStandbyStatusWatcher serverStandbyStatusWatcher) :
            base(wcfHelper, service, "InstallationSessionService", "InstallationSessionNetTcpBindingConfig")
        {
            Require.NotNull(serverStandbyStatusWatcher, nameof(serverStandbyStatusWatcher));
            // Registration happens as soon as the plugin is constructed, not when it is started,
            // and a null watcher throws before that.
            serverStandbyStatusWatcher.Register();
        }
    }
}
