/*
 * Collects facts about the local server and stores them in the EnvironmentalOverview table. The
 * facts are the server id, machine name, server type, first IPv4 address, OS description, CPU and
 * memory. RetrieveInfoAboutServer checks that the table exists, builds the record in RetrieveInfo
 * and writes it with SetEnvironmentalOverviewSqlQuery. Each stage catches and logs its own
 * exceptions and none are thrown to the caller. When the table is missing or the record is null
 * nothing is written, and the call is simply repeated on the next run of EnvironmentalOverviewJob.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.EnvironmentalOverview;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Administration.ActiveDiagnosticsService;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Installer.Session;

namespace ValteMex.Administration.Utils
{
    public class EnvironmentalOverview : IEnvironmentalOverview
    {
        /// <summary>
        /// 1024 * 1024 * 1024 = 1073741824 bytes per gigabyte, which still fits in an int.
        /// </summary>
        private const int BytesToGBytesConversionRatio = 1024 * 1024 * 1024;
        private const string TableNameForRetrievedInfo = "EnvironmentalOverview";
        private readonly ISystemInfoCollector systemInfoCollector;
        private readonly ISqlDatabase sqlDatabase;
        private readonly IEngineIdProvider engineIdProvider;
        private readonly IOrionServerTypeDetector orionServerTypeDetector;
        private readonly IOrionDbDataProvider orionDbDataProvider;
        private readonly ILogger logger;

        public EnvironmentalOverview(ISqlDatabase sqlDatabase, ISystemInfoCollector systemInfoCollector,
            IEngineIdProvider engineIdProvider, IOrionServerTypeDetector orionServerTypeDetector,
            IOrionDbDataProvider orionDbDataProvider, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(systemInfoCollector, "systemInfoCollector");
            Require.NotNull(sqlDatabase, "sqlDatabase");
            Require.NotNull(engineIdProvider, "engineIdProvider");
            Require.NotNull(orionServerTypeDetector, "orionServerTypeDetector");
            Require.NotNull(orionDbDataProvider, "orionDbDataProvider");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.systemInfoCollector = systemInfoCollector;
            this.sqlDatabase = sqlDatabase;
            this.engineIdProvider = engineIdProvider;
            this.orionServerTypeDetector = orionServerTypeDetector;
            this.orionDbDataProvider = orionDbDataProvider;
            this.logger = loggerFactory(GetType());
        }

        public void RetrieveInfoAboutServer()
        {
            // A missing table is logged at debug level only and no information is collected.
            if (orionDbDataProvider.IsTableExists(TableNameForRetrievedInfo))
            {
                var environmentalOverviewInfo = this.RetrieveInfo();

                // The record is null when the collector returns no setup or when any step of
                // RetrieveInfo throws.
                if (environmentalOverviewInfo != null)
                {
                    this.WriteDataToDb(environmentalOverviewInfo);
                }
                else
                {
                    logger.Error($"Retrieved info about {Environment.MachineName} server is null");
                }
            }
            else
            {
                logger.Debug($"Collection info about {Environment.MachineName} didn't start, because [dbo].[{TableNameForRetrievedInfo}] doesn't exist yet");
            }
        }

        private void WriteDataToDb(EnvironmentalOverviewInfo environmentalOverviewInfo)
        {
            try
            {
                sqlDatabase.Execute(new SetEnvironmentalOverviewSqlQuery(environmentalOverviewInfo));
                this.logger.InfoFormat($"Info about {environmentalOverviewInfo.HostName} server successfully wrote to database");
            }
            catch (Exception ex)
            {
                this.logger.Error($"Error when writing data to [dbo].[{TableNameForRetrievedInfo}].", ex);
            }
        }

        private EnvironmentalOverviewInfo RetrieveInfo()
        {
            try
            {
                var currentSetupModel = systemInfoCollector.CollectCurrentSetup();
                if (currentSetupModel != null)
                {
                    // For example, 4 CPUs at 2400 MHz with 17179869184 bytes installed give "4CPU
                    // 2.4 GHz" and "16 Gb". The IP address part may be null.
                    return new EnvironmentalOverviewInfo(engineIdProvider.GetOrionServerId(), Environment.MachineName,
                        orionServerTypeDetector.GetOrionServerType().ServerType,
                        GetLocalIPAddress(),
                        string.Format("{0} {1} {2}", currentSetupModel.OsVersion, Environment.OSVersion.Version, Environment.OSVersion.ServicePack),
                        $"{currentSetupModel.CpuCount}CPU {ConvertFromMHzToGHz(currentSetupModel.CpuFrequency)} GHz",
                        $"{ConvertFromBytesToGb(currentSetupModel.InstalledMemory)} Gb");
                }
            }
            catch (Exception ex)
            {
                this.logger.Error($"Error when retrieving info about server {Environment.MachineName}.", ex);
            }
            return null;
        }

        private string GetLocalIPAddress()
        {
            try
            {
                var addresses = Dns.GetHostAddresses(Dns.GetHostName());
                // Only the first IPv4 address is used, so a host with only IPv6 addresses gets
                // null.
                var ip = addresses.FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork);
                return ip?.ToString();
            }
            catch (Exception ex)
            {
                this.logger.Error($"Unable to get IP address of {Environment.MachineName}.", ex);
            }

            return null;
        }

        private string ConvertFromBytesToGb(ulong value)
        {
            // The result is rounded to whole gigabytes with Math.Round's default to-even rule, so
            // 8.5 GB becomes "8". It is printed in the current culture.
            return Math.Round(Convert.ToDouble(value) / BytesToGBytesConversionRatio).ToString();
        }

        private string ConvertFromMHzToGHz(uint value)
        {
            // The result is rounded to two decimals, so 2394 MHz becomes 2.39. ToString uses the
            // current culture, so the decimal separator follows the locale Program selected.
            return Math.Round(Convert.ToDouble(value) / 1000, 2).ToString();
        }
    }
}
