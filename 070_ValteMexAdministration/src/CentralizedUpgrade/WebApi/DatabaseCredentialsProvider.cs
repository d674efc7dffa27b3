/*
 * Stores database credentials for the upgrade web API and, on a scalability engine, also sends
 * them to a remote service first. SetCredentials checks the installation role from
 * IServerRoleProvider. On that role it opens a database credentials proxy through the injected
 * factory. It then writes the same values to IDatabaseCredentialsStore, which holds them for later
 * reads.
 */
using System;

using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.CentralizedUpgrade.WebApi
{
    public class DatabaseCredentialsProvider : IDatabaseCredentialsProvider
    {
        /// <summary>
        /// The delegate is called on each SetCredentials call that needs the remote service, so
        /// each call uses whatever wrapper the delegate returns at that moment rather than one
        /// captured at construction.
        /// </summary>
        private readonly Func<ISwAdminInternalProxyFactoryWrapper> internalServiceFactoryFactory;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly IDatabaseCredentialsStore databaseCredentialsStore;
        private readonly ILogger logger;

        public DatabaseCredentialsProvider(
            Func<ISwAdminInternalProxyFactoryWrapper> internalServiceFactoryFactory,
            IServerRoleProvider serverRoleProvider,
            IDatabaseCredentialsStore databaseCredentialsStore,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(internalServiceFactoryFactory, nameof(internalServiceFactoryFactory));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(databaseCredentialsStore, nameof(databaseCredentialsStore));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.internalServiceFactoryFactory = internalServiceFactoryFactory;
            this.serverRoleProvider = serverRoleProvider;
            this.databaseCredentialsStore = databaseCredentialsStore;
            this.logger = loggerFactory(this.GetType());
        }

        public void SetCredentials(string login, string password, bool isWinAuth, bool encrypt, bool trustServerCert)
        {
            // The remote call runs first; if it throws, the exception leaves the method and the
            // local store keeps its previous values.
            if (this.serverRoleProvider.InstallationRole.IsScalabilityEngine)
            {
                logger.Debug("Calling proxy for database credentials service");
                // The using block disposes the proxy after the single call, including when the
                // call throws.
                using (var databaseCredentialsServiceProxy = this.internalServiceFactoryFactory().CreateDatabaseCredentialsServiceProxy())
                {
                    logger.Debug("Creating service call for setting database credentials");
                    databaseCredentialsServiceProxy.SetCredentials(login, password, isWinAuth, encrypt, trustServerCert);
                }
            }

            // This line runs for every role, so the local store is updated whether or not the
            // remote service was called.
            logger.Debug("Setting database credentials");
            this.databaseCredentialsStore.SetCredentials(login, password, isWinAuth, encrypt, trustServerCert);
        }
    }
}
