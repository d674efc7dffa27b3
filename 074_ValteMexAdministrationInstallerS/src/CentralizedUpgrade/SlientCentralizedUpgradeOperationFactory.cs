/*
 * Builds the centralized upgrade operations. Every operation gets the same two proxy factory
 * wrappers, awaiter and console, all taken once in the constructor. GetOperations returns them in
 * sequence: refresh state, create session, check for upgrades, preflight checks, start upgrade,
 * log installation state and close session. The log and close steps also have their own public
 * methods. Only the log operation receives the file, path and logger factory.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.ActiveDiagnosticsManager;
using SystemInterface;
using SystemInterface.IO;

namespace ValteMex.Administration.Installer.Silent.CentralizedUpgrade
{
    public class SlientCentralizedUpgradeOperationFactory : ISlientCentralizedUpgradeOperationFactory
    {
        private readonly ISwAdminProxyFactoryWrapper swAdminProxyFactoryWrapper;

        private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper;

        private readonly IAwaiter awaiter;

        private readonly IConsole console;
        /// <summary>
        /// These three fields are read only by GetLogOperation.
        /// </summary>
        private readonly IFile file;
        private readonly IPath path;
        private readonly Func<Type, ILogger> loggerFactory;

        public SlientCentralizedUpgradeOperationFactory(ISwAdminProxyFactoryWrapper swAdminProxyFactoryWrapper, ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper, IAwaiter awaiter,
            IConsole console,
            IFile file,
            IPath path, Func<Type, ILogger> loggerFactory)
        {
            // Only the four dependencies shared by every operation are checked. File, path and
            // loggerFactory are stored as given.
            Require.NotNull(swAdminProxyFactoryWrapper, nameof(swAdminProxyFactoryWrapper));
            Require.NotNull(swAdminInternalProxyFactoryWrapper, nameof(swAdminInternalProxyFactoryWrapper));
            Require.NotNull(awaiter, nameof(awaiter));
            Require.NotNull(console, nameof(console));

            this.swAdminProxyFactoryWrapper = swAdminProxyFactoryWrapper;
            this.swAdminInternalProxyFactoryWrapper = swAdminInternalProxyFactoryWrapper;
            this.awaiter = awaiter;
            this.console = console;
            this.file = file;
            this.path = path;
            this.loggerFactory = loggerFactory;
        }

        public IEnumerable<IOperation> GetOperations()
        {
            // Each call builds a new array of new instances. The session is created after the
            // state refresh and closed last, after the log step.
            return new IOperation[]
            {
                new RefreshUpdateState(swAdminProxyFactoryWrapper, swAdminInternalProxyFactoryWrapper, awaiter, console),
                new CreateSession(swAdminProxyFactoryWrapper, swAdminInternalProxyFactoryWrapper, awaiter, console),
                new CheckForUpgrades(swAdminProxyFactoryWrapper, swAdminInternalProxyFactoryWrapper, awaiter, console),
                new StartPreflightChecks(swAdminProxyFactoryWrapper, swAdminInternalProxyFactoryWrapper, awaiter, console),
                new StartUpgrade(swAdminProxyFactoryWrapper, swAdminInternalProxyFactoryWrapper, awaiter, console),
                GetLogOperation(),
                GetCloseOperation()
            };
        }

        /// <summary>
        /// Returns a new CloseSession on each call; nothing is cached.
        /// </summary>
        public IOperation GetCloseOperation()
        {
            return new CloseSession(swAdminProxyFactoryWrapper, swAdminInternalProxyFactoryWrapper, awaiter, console);
        }

        /// <summary>
        /// Only LogInstallationState takes the file, path and logger factory in addition to the
        /// shared dependencies.
        /// </summary>
        public IOperation GetLogOperation()
        {
            return new LogInstallationState(swAdminProxyFactoryWrapper, swAdminInternalProxyFactoryWrapper, awaiter, console, file, path, loggerFactory);
        }
    }
}
