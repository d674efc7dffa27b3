/*
 * Passes database login settings received over WCF straight to the credentials store. The single
 * shared instance holds no state beyond the store and the logger, both set once in the constructor
 * after null checks.
 */
using ValteMex.Administration.CentralizedUpgrade.WebApi;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using System;
using System.ServiceModel;

namespace ValteMex.Administration.AdminService.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class DatabaseCredentialsService
        : IDatabaseCredentialsService
    {
        private readonly IDatabaseCredentialsStore databaseCredentialsStore;
        private readonly ILogger logger;

        public DatabaseCredentialsService(IDatabaseCredentialsStore databaseCredentialsStore,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(databaseCredentialsStore, nameof(databaseCredentialsStore));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            this.databaseCredentialsStore = databaseCredentialsStore;

            logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Only a fixed message is logged, never the login or password. All five arguments are
        /// forwarded unchanged, and any exception from the store reaches the WCF caller as a fault.
        /// </summary>
        public void SetCredentials(string login, string password, bool isWinAuth, bool encrypt, bool trustServerCert)
        {
            logger.Debug("Setting database credentials");
            databaseCredentialsStore.SetCredentials(login, password, isWinAuth, encrypt, trustServerCert);
        }
    }
}
