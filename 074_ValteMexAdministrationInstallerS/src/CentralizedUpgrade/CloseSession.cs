/*
 * Deactivates the current installation session through the admin service, making up to three
 * attempts with a five-second wait before each one. The loop stops at the first attempt whose
 * service call returns true. If every attempt returns false, Run throws
 * UnableToDeactivateSessionException.
 */
using System;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.Installer.Silent.CentralizedUpgrade.Exceptions;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.ActiveDiagnosticsManager;
using SystemInterface;

namespace ValteMex.Administration.Installer.Silent.CentralizedUpgrade
{
    public class CloseSession : CentralizedUpgradeOperation
    {
        private const int WaitPeriodSeconds = 5;

        public CloseSession(ISwAdminProxyFactoryWrapper swAdminProxyFactoryWrapper, ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper, IAwaiter awaiter, IConsole console)
            : base(swAdminProxyFactoryWrapper, swAdminInternalProxyFactoryWrapper, awaiter, console)
        {
        }

        public override void Run()
        {
            bool sessionClosed;

            // The pre-decrement ends the loop after three attempts: 3 → 2, 2 → 1, 1 → 0.
            var retryCount = 3;
            do
            {
                // The wait comes before the call, so even an immediate success takes at least five
                // seconds.
                awaiter.Await(TimeSpan.FromSeconds(WaitPeriodSeconds));
                sessionClosed = ExecuteServiceCall(service => service.DeactivateSession());
                if (sessionClosed)
                {
                    break;
                }
            } while (--retryCount > 0);

            if (!sessionClosed)
            {
                throw new UnableToDeactivateSessionException();
            }
        }
    }
}
