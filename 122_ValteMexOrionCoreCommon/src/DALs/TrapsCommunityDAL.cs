/*
 * Adds a community string to dbo.TrapsCommunityStrings in one SQL batch that inserts only when no
 * row with that value exists, so repeating a value adds nothing.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
	public static class TrapsCommunityDAL
	{
		private static readonly Log log = new Log();

		public static void InsertCommunityIfNotExists(string community)
		{
			var query = @"
IF NOT EXISTS(SELECT * FROM dbo.TrapsCommunityStrings WITH(NOLOCK) WHERE Community = @community)
BEGIN
	INSERT INTO dbo.TrapsCommunityStrings (Community)
	VALUES (@community)
END";

			try
			{
				using (var cmd = SqlHelper.GetTextCommand(query))
				{
					cmd.Parameters.AddWithValue("@community", community);

					SqlHelper.ExecuteNonQuery(cmd);
				}
			}
			catch (Exception ex)
			{
				// Any failure is logged and swallowed, so callers get no exception and cannot tell
				// whether the row was written.
				log.ErrorFormat("TrapsCommunity insert problem", ex);
			}
		}
	}
}
