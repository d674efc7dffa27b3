/*
 * Adds a node ID to dbo.TrapsNodes in one SQL batch that inserts only when that ID is absent, so
 * repeated calls for one node leave a single row.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
	public static class TrapsNodesDAL
	{
		static readonly Log log = new Log();

		public static void InsertNodeIfNotExists(int nodeId)
		{
			var query = @"
IF NOT EXISTS(SELECT * FROM dbo.TrapsNodes WITH(NOLOCK) WHERE NodeID = @nodeID)
BEGIN
	INSERT INTO dbo.TrapsNodes (NodeID)
	VALUES (@nodeID)
END";
			try
			{
				using (var cmd = SqlHelper.GetTextCommand(query))
				{
					cmd.Parameters.AddWithValue("@nodeID", nodeId);

					SqlHelper.ExecuteNonQuery(cmd);
				}
			}
			catch (Exception ex)
			{
				// Failures are logged and not rethrown; the caller learns nothing of them.
				log.ErrorFormat("TrapsNodes insert problem", ex);
			}
		}
	}
}
