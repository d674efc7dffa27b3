/*
 * Starts the preflight check for the installation session and blocks until the session reports
 * that stage finished. The start request goes through the base class's service-call helper on the
 * installation session service. AwaitState then waits on the session state with a stage predicate,
 * and completion is logged only after that wait returns.
 */
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Common.WCF;
using SystemInterface;

namespace ValteMex.Administration.Installer.Silent.CentralizedUpgrade
{
    public class StartPreflightChecks : CentralizedUpgradeOperation
    {
        public StartPreflightChecks(ISwAdminProxyFactoryWrapper swAdminProxyFactoryWrapper, ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper, IAwaiter awaiter, IConsole console) : base(swAdminProxyFactoryWrapper, swAdminInternalProxyFactoryWrapper, awaiter, console) { }

        public override void Run()
        {
            ExecuteServiceCall((IInstallationSessionService service) => service.StartPreflightCheck());
            AwaitState(session => StageFinished(session, Administration.Contract.AdminService.Session.OrionServerStage.PreflightCheck));

            // Reached only if AwaitState returns; an exception from either base helper skips this
            // message.
            LogMessage("Preflight check completed.");
        }
    }
}
