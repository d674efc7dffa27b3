/*
 * Asks the admin service for an Upgrade-type installation session through GetOrCreate, then logs
 * that the session was created.
 */
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.ActiveDiagnosticsManager;
using SystemInterface;

namespace ValteMex.Administration.Installer.Silent.CentralizedUpgrade
{
    public class CreateSession : CentralizedUpgradeOperation
    {

        public CreateSession(ISwAdminProxyFactoryWrapper swAdminProxyFactoryWrapper, ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper, IAwaiter awaiter, IConsole console)
            : base(swAdminProxyFactoryWrapper, swAdminInternalProxyFactoryWrapper, awaiter, console)
        {
        }

        public override void Run()
        {
            // The value returned by ExecuteServiceCall is not inspected, unlike in CloseSession.
            // The log line is written whenever this call returns normally.
            ExecuteServiceCall(service => service.GetOrCreate(InstallationSessionType.Upgrade));
            LogMessage("Session created.");
        }
    }
}
