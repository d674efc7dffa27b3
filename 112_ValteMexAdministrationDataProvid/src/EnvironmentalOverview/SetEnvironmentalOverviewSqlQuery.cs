/*
 * Builds a SQL command that stores one engine's environment details (host name, server type, IP
 * address, OS version, CPU and RAM info) in the EnvironmentalOverview table. The constructor
 * copies every value from the given info object into properties whose names match the @ parameters
 * in the SQL text, so the two must be renamed together.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.EnvironmentalOverview
{
    public class SetEnvironmentalOverviewSqlQuery : SqlDbCommand
    {
        public int EngineID { get; set; }

        public string HostName { get; set; }

        public OrionServerType ServerType { get; set; }

        public string IpAddress { get; set; }

        public string OsVersion { get; set; }

        public string CPUInfo { get; set; }

        public string RAMInfo { get; set; }

        public SetEnvironmentalOverviewSqlQuery(EnvironmentalOverviewInfo environmentalOverviewInfo)
        {
            EngineID = environmentalOverviewInfo.EngineID;
            HostName = environmentalOverviewInfo.HostName;
            ServerType = environmentalOverviewInfo.ServerType;
            IpAddress = environmentalOverviewInfo.IpAddress;
            OsVersion = environmentalOverviewInfo.OsVersion;
            CPUInfo = environmentalOverviewInfo.CPUInfo;
            RAMInfo = environmentalOverviewInfo.RAMInfo;
        }

        public override string GetSqlQuery()
        {
            // Runs as an upsert keyed on EngineID. An existing row is updated in place, and
            // otherwise a new row is inserted, so each engine keeps at most one row.
            return @"IF EXISTS (SELECT EngineID FROM [dbo].[EnvironmentalOverview] WHERE EngineID = @EngineID)
			UPDATE [dbo].[EnvironmentalOverview] SET HostName = @HostName, ServerType = @ServerType,
            IpAddress = @IpAddress, OsVersion = @OsVersion, CPUInfo = @CPUInfo, RAMInfo = @RAMInfo WHERE EngineID = @EngineID;
			ELSE
			INSERT INTO [dbo].[EnvironmentalOverview] (EngineID, HostName, ServerType, IpAddress, OsVersion, CPUInfo, RAMInfo)
			VALUES (@EngineID, @HostName, @ServerType, @IpAddress, @OsVersion, @CPUInfo, @RAMInfo)";
        }
    }
}
