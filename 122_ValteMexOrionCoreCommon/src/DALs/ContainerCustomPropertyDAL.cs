/*
 * Maps custom properties for containers onto the shared custom-property logic of
 * ReportSchemaCustomPropertyDAL by supplying its table, entity and folder names, and adds row
 * creation and removal keyed by container id.
 */
using System.Data.SqlClient;

using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class ContainerCustomPropertyDAL : ReportSchemaCustomPropertyDAL, IContainerCustomPropertyDAL
	{
        protected override string TableName
        {
            get { return "ContainerCustomProperties"; }
        }

        protected override string TargetEntityName
        {
            get { return "Orion.GroupCustomProperties"; }
        }

        protected override string SourceEntityName
        {
            get { return "Orion.Group"; }
        }

        protected override string FolderName
        {
            get { return "Group"; }
        }

        /// <summary>
        /// Inserts a row holding only the container id; the optional connection is passed to
        /// SqlHelper as is, and the affected-row count is discarded.
        /// </summary>
        public void Create(int containerId, SqlConnection connection = null)
        {
            var sql = new SqlCommand("INSERT INTO [dbo].[ContainerCustomProperties](ContainerID) VALUES(@containerId)");
            sql.Parameters.AddWithValue("@containerId", containerId);
            SqlHelper.ExecuteNonQuery(sql, connection);
        }

        /// <summary>
        /// Removes every row with this container id; no matching row means zero rows affected, not
        /// an error.
        /// </summary>
        public void Delete(int containerId, SqlConnection connection = null)
        {
            var sql = new SqlCommand("DELETE FROM [dbo].[ContainerCustomProperties] WHERE ContainerID = @containerId");
            sql.Parameters.AddWithValue("@containerId", containerId);
            SqlHelper.ExecuteNonQuery(sql, connection);
        }
    }
}
