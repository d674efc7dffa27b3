/*
 * Hands out one shared installation session. The session is created on the first request through
 * the injected factory and is then given the options and the current Orion configuration.
 */
using System;

using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;

using ILogger = ValteMex.Administration.Contract.Logger.ILogger;

namespace ValteMex.Administration.Installer
{
    public class SessionStore : ISessionStore
    {
        /// <summary>
        /// The field is static, so a session created through one SessionStore instance is returned
        /// by every other instance for the life of the process.
        /// </summary>
        private static IInstallationSession installationSession;

        private readonly ICurrentOrionConfiguration currentOrionConfiguration;
        private readonly Func<IInstallationSession> installationSessionFactory;
        private readonly ILogger logger;
        private readonly IOptions options;
        private readonly object syncRoot = new object();

        public SessionStore(
            IOptions options,
            ICurrentOrionConfiguration currentOrionConfiguration,
            Func<IInstallationSession> installationSessionFactory,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(options, nameof(options));
            Require.NotNull(currentOrionConfiguration, nameof(currentOrionConfiguration));
            Require.NotNull(installationSessionFactory, nameof(installationSessionFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.options = options;
            this.currentOrionConfiguration = currentOrionConfiguration;
            this.installationSessionFactory = installationSessionFactory;
            logger = loggerFactory(GetType());
        }

        public IInstallationSession GetInstallerSession()
        {
            // The outer check avoids taking the lock once the session exists. The inner check
            // stops a thread that waited on the lock from creating a second session.
            if (installationSession == null)
            {
                lock (syncRoot)
                {
                    if (installationSession == null)
                    {
                        logger.Debug("Initializing installation session.");
                        installationSession = installationSessionFactory();
                        // Options and configuration are attached only at creation; later calls
                        // return the same object without assigning them again.
                        installationSession.Options = options;
                        installationSession.CurrentOrionConfiguration = currentOrionConfiguration;
                    }
                }
            }

            return installationSession;
        }
    }
}
