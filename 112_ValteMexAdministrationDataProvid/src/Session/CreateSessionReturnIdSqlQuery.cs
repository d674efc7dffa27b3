/*
 * Builds the call to a stored procedure that creates an installation session from installation
 * parameters and returns the new session id. The constructor copies the catalog version,
 * serializes the selected products to JSON and derives the initial session stage. The three server
 * stage properties keep their enum-name defaults unless changed.
 */
using System.Data;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Extensions;
using ValteMex.Administration.DataProviders.SqlClient;
using Newtonsoft.Json;

namespace ValteMex.Administration.DataProviders.Session
{
    public class CreateSessionReturnIdSqlQuery : ISqlDbQuery<int>
    {
        /// <summary>
        /// True makes the result of GetSqlQuery a procedure name rather than SQL text.
        /// </summary>
        public bool IsProcedure => true;

        public string InitialSessionStage { get; set; }

        public string InitialServerStage { get; set; } = OrionServerStage.None.ToString();

        public string InitialServerStageProgress { get; set; } = OrionServerStageProgress.NotStarted.ToString();

        public string InitialServerPreInstallState { get; set; } = OrionServerPreInstallState.Unknown.ToString();

        public int ProductCatalogVersion { get; set; }

        public string SelectedProducts { get; set; }

        public CreateSessionReturnIdSqlQuery(InstallationParameters installationParameters)
        {
            Require.NotNull(installationParameters, "installationParameters");
            this.ProductCatalogVersion = installationParameters.ProductCatalogVersion;
            this.SelectedProducts = JsonConvert.SerializeObject(installationParameters.SelectedProducts);
            // GetSessionSqlQuery.SplitTypeStage later reads this stored value as either a bare
            // stage or a 'Type|Stage' pair.
            this.InitialSessionStage = InstallationSessionStage.None.CombineWithType(installationParameters.SessionType);
        }

        public string GetSqlQuery()
        {
            return "[dbo].[SWA_InstallationSession_Create]";
        }

        public int Read(IDataReader dataReader)
        {
            // An empty result means no id came back, so this throws; otherwise the first column of
            // the first row is the id.
            if (!dataReader.Read())
            {
                throw new System.InvalidOperationException("Cannot create session.");
            }

            return dataReader.GetInt32(0);
        }
    }
}
