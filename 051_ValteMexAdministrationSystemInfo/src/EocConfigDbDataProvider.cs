/*
 * Determines whether the current setup is an upgrade from an EOC installation by reading the
 * 'EOC-Enabled' setting. IsUpgradeFromEoc first asks SWIS on the main poller and, on any
 * exception, falls back to IsUpgradeFromEocDb. That method reads the same setting straight from
 * the database through ActionOnReaderExecutor. The main poller host name provider decides which
 * SWIS host the connection factory targets.
 */
using System;
using System.Data;
using System.Linq;

using ValteMex.Administration.Common.Wrappers;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Administration.SystemInfoCollector
{
    public class EocConfigDbDataProvider : IEocConfigDbDataProvider
    {
        /// <summary>
        /// SQL read against the database's dbo.Settings table, used by the fallback path.
        /// </summary>
        private const string IsEocInstalledQuery = "SELECT TOP 1 CurrentValue FROM dbo.Settings WHERE SettingId='EOC-Enabled'";
        /// <summary>
        /// SWIS query against the Orion.Settings entity, used by the primary path.
        /// </summary>
        private const string IsEocInstallSwisQuery = "SELECT TOP 1 CurrentValue FROM Orion.Settings Where SettingID='EOC-Enabled'";
        private readonly IDatabaseHelperWrapper dbHelper;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        private readonly ILogger logger;

        #region Constructors

        public EocConfigDbDataProvider(
            IDatabaseHelperWrapper dbHelper,
            ILoggerFactory loggerFactory,
            IMainPollerHostNameProvider mainPollerHostNameProvider)
        {
            Require.NotNull(dbHelper, nameof(dbHelper));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));

            this.dbHelper = dbHelper;
            logger = loggerFactory.Create(this);
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
        }

        #endregion Constructors

        /// <summary>
        /// Reads the first row's value as a float and treats any nonzero value as true, e.g. 1.0
        /// gives true and 0 gives false. No row or a NULL value gives false, and any exception is
        /// logged and also gives false, so callers never see a failure.
        /// </summary>
        public bool IsUpgradeFromEocDb()
        {
            logger.Info("Checking if upgrading from EOC");

            try
            {
                return ActionOnReaderExecutor(IsEocInstalledQuery, reader =>
                {
                    if (!reader.Read() || reader.IsDBNull(0))
                    {
                        logger.Info("IsEocUpgrade setting was not retrieved from DB.");
                        return false;
                    }
                    var result = reader.GetFloat(0);
                    logger.Info($"IsEocUpgrade evaluated to {result}");
                    return Convert.ToBoolean(result);
                });
            }
            catch (Exception)
            {
                logger.Error("Exception occured when retrieving EOC upgrade status using SWIS");
                return false;
            }
        }

        /// <summary>
        /// Only a value that parses as the integer 1 counts as true. A value such as "1.0" or null
        /// fails int.TryParse and returns false without reaching the database fallback. Only an
        /// exception triggers the fallback.
        /// </summary>
        public bool IsUpgradeFromEoc()
        {
            try
            {
                using (var factory = GetSwisFactory())
                {
                    // works only if new Orion is already installed
                    using (var swis = factory.CreateSwisConnection())
                    {
                        var value = swis.Query(IsEocInstallSwisQuery).Rows.Cast<DataRow>().Select(row => row["CurrentValue"]).FirstOrDefault();
                        logger.Debug($"Orion.Setting value for EOC-Enabled is:'{value}'");
                        if (int.TryParse(value?.ToString(), out int result))
                        {
                            return result == 1;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // works only if new Orion is already installed, as a fallback do legacy check in DB
                return IsUpgradeFromEocDb();
            }
        }

        /// <summary>
        /// Opens a connection, command and reader, and passes the reader to the delegate. All three
        /// are disposed when the delegate returns, so the delegate must finish reading and must not
        /// return anything that still depends on the reader.
        /// </summary>
        private T ActionOnReaderExecutor<T>(string query, Func<IDataReader, T> actionOnReader)
        {
            using (var connection = dbHelper.CreateConnectionWithRefreshAndRetry())
            {
                using (var command = dbHelper.CreateSqlCommand(query, connection))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        return actionOnReader(reader);
                    }
                }
            }
        }

        /// <summary>
        /// A null or empty host name selects the parameterless factory constructor; otherwise the
        /// factory is built for that host.
        /// </summary>
        private SwisConnectionProxyFactory GetSwisFactory()
        {
            string hostname = mainPollerHostNameProvider.GetMainPollerHostName();
            if (string.IsNullOrEmpty(hostname))
            {
                return new SwisConnectionProxyFactory();
            }
            else
            {
                return new SwisConnectionProxyFactory(hostname);
            }
        }
    }
}
