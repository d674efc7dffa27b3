/*
 * Loads one installation session with all its servers in a single query. The session table is
 * left-joined to the server table, so each server adds a row that repeats the session columns.
 * Read builds the session from the first row and appends one server for each row that has a server
 * id. The WHERE clause comes from a virtual method, so subclasses can change which session is
 * picked while keeping the column list and the mapping. An empty result returns null.
 */
using System.Data;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.ReleaseManagement.Model;
using static ValteMex.Administration.DataProviders.Extensions.DataRecordExtensions;
using Newtonsoft.Json;

namespace ValteMex.Administration.DataProviders.Session
{
    public class GetSessionSqlQuery : SqlDbQuery<InstallationSession>
    {
        public int SessionId { get; set; }

        public GetSessionSqlQuery(int sessionId)
        {
            this.SessionId = sessionId;
        }

        public override string GetSqlQuery()
        {
            // The session and server columns are aliased so that same-named columns do not clash,
            // and Read looks them up by these aliases.
            return @"
            SELECT 
                s.[Id] AS 'SessionId'
                ,s.[Stage] AS 'InstallationSessionStage'
                ,s.[StageChangedOn]
                ,s.[StartedOn]
                ,s.[EndedOn]
                ,s.[CreatedOn]
                ,s.[ProductCatalogVersion]
                ,s.[SelectedProducts]
                ,r.[Id] AS 'ServerId'
                ,r.[Hostname]
                ,r.[Stage] AS 'OrionServerStage'
                ,r.[StageProgress] AS 'OrionServerStageProgress'
                ,r.[PreInstallState] AS 'OrionServerPreInstallState'
                ,r.[PreflightChecks]
                ,r.[Download]
                ,r.[Installation]
                ,r.[KeepAlive]
                ,r.[OrionServerType]
                ,r.[IsHighAvailability]
                ,r.[Message]
            FROM [dbo].[SWA_InstallationSession] s
            LEFT JOIN [dbo].[SWA_InstallationSession_OrionServer] r ON s.[Id] = r.[SessionId]
            WHERE " + GetInstallationSessionQueryCondition();
        }

        /// <summary>
        /// The returned text is appended raw after WHERE, so an override must give a complete SQL
        /// predicate over the aliases s and r.
        /// </summary>
        protected virtual string GetInstallationSessionQueryCondition()
        {
            return "s.[Id] = @SessionId";
        }

        public override InstallationSession Read(IDataReader dataReader)
        {
            // Stays null when the reader yields no rows, and that null is then the result.
            InstallationSession installationSession = null;

            while (dataReader.Read())
            {
                // Session fields come from the first row only; later rows repeat them and are used
                // just for their server columns.
                if (installationSession == null)
                {
                    (var type, var stage) = this.SplitTypeStage(dataReader.GetString("InstallationSessionStage"));

                    installationSession = new InstallationSession
                    {
                        SessionId = dataReader.GetInt32("SessionId"),
                        Type = type,
                        Stage = stage,
                        CreatedOn = dataReader.GetDatetimeOffset("CreatedOn"),
                        ProductCatalogVersion = dataReader.GetInt32("ProductCatalogVersion"),
                        StageChangedOn = dataReader.GetDatetimeOffset("StageChangedOn"),
                    };
                    string selectedProductsJson = dataReader.GetString("SelectedProducts");

                    // Blank or whitespace JSON leaves SelectedProducts unset instead of reaching
                    // deserialization.
                    if (!(string.IsNullOrWhiteSpace(selectedProductsJson)))
                    {
                        installationSession.SelectedProducts = JsonConvert.DeserializeObject<PackageReference[]>(
                            selectedProductsJson);
                    }
                }

                // A server is built for every row except the all-NULL row that a session with
                // no servers returns.
                if (dataReader.IsDBNull(dataReader.GetOrdinal("ServerId")))
                {
                    continue;
                }

                var orionServer = new InstallationSessionOrionServer
                {
                    SessionId = dataReader.GetInt32("SessionId"),
                    Download = dataReader.GetString("Download"),
                    Installation = dataReader.GetString("Installation"),
                    Name = dataReader.GetString("Hostname"),
                    PreflightChecks = dataReader.GetString("PreflightChecks"),
                    IsHighAvailability = dataReader.GetBoolean("IsHighAvailability"),
                    KeepAlive = dataReader.GetDatetimeOffset("KeepAlive"),
                    Stage = dataReader.GetEnum<OrionServerStage>("OrionServerStage"),
                    StageProgress = dataReader.GetEnum<OrionServerStageProgress>("OrionServerStageProgress"),
                    PreInstallState = dataReader.GetEnum<OrionServerPreInstallState>("OrionServerPreInstallState"),
                    Type = dataReader.GetEnum<OrionServerType>("OrionServerType"),
                    Message = dataReader.GetString("Message")
                };
                installationSession.OrionServers.Add(orionServer);
            }

            return installationSession;
        }

        /// <summary>
        /// Splits the stored stage text into a type and a stage, parsing names case-insensitively.
        /// Text without '|' counts as an upgrade session, so 'None' gives (Upgrade, None).
        /// Otherwise the first part is the type and the second part is the stage, so 'Upgrade|None'
        /// gives the same pair. Parts after the second are ignored, and an unknown name makes
        /// Enum.Parse throw.
        /// </summary>
        private (InstallationSessionType, InstallationSessionStage) SplitTypeStage(string combinedTypeStageProperty)
        {
            if (!combinedTypeStageProperty.Contains("|"))
            {
                return (InstallationSessionType.Upgrade,
                    (InstallationSessionStage) System.Enum.Parse(typeof(InstallationSessionStage),
                        combinedTypeStageProperty,
                        true));
            }

            var properties = combinedTypeStageProperty.Split('|');
            return ((InstallationSessionType) System.Enum.Parse(typeof(InstallationSessionType),
                    properties[0],
                    true),
                (InstallationSessionStage) System.Enum.Parse(typeof(InstallationSessionStage),
                    properties[1],
                    true));
        }
    }
}
