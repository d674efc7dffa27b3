/*
 * Loads the server row with a given hostname and maps its columns onto an
 * InstallationSessionOrionServer. The join limits the match to sessions marked active. Only the
 * first row returned is read, and any further matches are ignored. Read looks the columns up by
 * their plain names, which differ from the aliased names GetSessionSqlQuery uses for the same
 * columns.
 */
using System;
using System.Data;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.DataProviders.SqlClient;
using static ValteMex.Administration.DataProviders.Extensions.DataRecordExtensions;

namespace ValteMex.Administration.DataProviders.Session
{
    internal class GetOrionServerSqlQuery : SqlDbQuery<InstallationSessionOrionServer>
    {
        public string Hostname { get; private set; }

        public GetOrionServerSqlQuery(string hostname)
        {
            Hostname = hostname;
        }

        public override string GetSqlQuery()
        {
            return @"
            SELECT 
                r.[SessionId]
                ,r.[Hostname]
                ,r.[Stage] 
                ,r.[StageProgress]
                ,r.[PreInstallState] 
                ,r.[PreflightChecks]
                ,r.[Download]
                ,r.[Installation]
                ,r.[KeepAlive]
                ,r.[OrionServerType]
                ,r.[IsHighAvailability]
                ,r.[Message]
            FROM [dbo].[SWA_InstallationSession_OrionServer] r 
            JOIN [dbo].[SWA_InstallationSession] s on r.SessionId = s.Id
            WHERE r.[Hostname] = @Hostname AND s.IsActive = 1";
        }

        public override InstallationSessionOrionServer Read(IDataReader dataReader)
        {
            // No row means the hostname has no server in an active session, and that throws rather
            // than returning null as GetSessionSqlQuery does.
            if (!dataReader.Read())
            {
                throw new InvalidOperationException($"Cannot get Orion Server row for hostname {Hostname}");
            }

            // The four state columns are mapped to their enums with GetEnum, and the Hostname
            // column fills Name.
            var orionServer = new InstallationSessionOrionServer
            {
                SessionId = dataReader.GetInt32("SessionId"),
                Download = dataReader.GetString("Download"),
                Installation = dataReader.GetString("Installation"),
                Name = dataReader.GetString("Hostname"),
                PreflightChecks = dataReader.GetString("PreflightChecks"),
                IsHighAvailability = dataReader.GetBoolean("IsHighAvailability"),
                KeepAlive = dataReader.GetDatetimeOffset("KeepAlive"),
                Stage = dataReader.GetEnum<OrionServerStage>("Stage"),
                StageProgress = dataReader.GetEnum<OrionServerStageProgress>("StageProgress"),
                PreInstallState = dataReader.GetEnum<OrionServerPreInstallState>("PreInstallState"),
                Type = dataReader.GetEnum<OrionServerType>("OrionServerType"),
                Message = dataReader.GetString("Message")
            };

            return orionServer;
        }
    }
}
