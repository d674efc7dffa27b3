/*
 * Reads the rows of the StatusInfo table into StatusInfo objects and exposes them through the
 * IStatusInfoProvider interface. The list is built by LoadStatusesFromDb, which is handed to a
 * cache wrapper held in a readonly field. GetStatusInfo returns that wrapper's Value rather than
 * running the query itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Common.Threading;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Shared;

namespace ValteMex.Orion.Core.Common
{
	public class DefaultStatusInfoProvider : IStatusInfoProvider
	{
		private readonly LazyWithoutExceptionCache<List<StatusInfo>> statuses = new LazyWithoutExceptionCache<List<StatusInfo>>(LoadStatusesFromDb);

		public IEnumerable<StatusInfo> GetStatusInfo()
		{
			return statuses.Value;
		}

		private static List<StatusInfo> LoadStatusesFromDb()
		{
			const string sql = @"SELECT [StatusId]
                              ,[StatusName]
                              ,[ShortDescription]
                              ,[RollupType]
                              ,[Ranking]
                              ,[Color]
                              ,[IconPostfix]
                              ,[ChildStatusMap]
                              ,[UiOrder]
                              ,[DefaultIconName]
                              ,[CategoryStatusMap]
                              ,[DisplayProperties]
                          FROM [StatusInfo]";

			var dbStatuses = new List<StatusInfo>();
			using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
			{
				var resultTable = SqlHelper.ExecuteDataTable(cmd);

				// The column index is looked up once so that IsNull can test each row by position.
				// When CategoryStatusMap is null, the row falls back to its own StatusId, so a
				// status with StatusId 2 and no map gets CategoryStatusMap 2.
				int categoryIndex = resultTable.Columns.IndexOf("CategoryStatusMap");

				foreach (DataRow row in resultTable.Rows)
				{
					// Convert.ToInt32 throws on DBNull, so every integer column other than
					// CategoryStatusMap must hold a value. Text columns turn DBNull into an empty
					// string through ToString.
					dbStatuses.Add(new StatusInfo
					{
						Color = row["Color"].ToString(),
						DefaultIconName = row["DefaultIconName"].ToString(),
						IconPostfix = row["IconPostfix"].ToString(),
						ChildStatusMap = Convert.ToInt32(row["ChildStatusMap"]),
						UiOrder = Convert.ToInt32(row["UiOrder"]),
						Ranking = Convert.ToInt32(row["Ranking"]),
						RollupType = Convert.ToInt32(row["RollupType"]),
						ShortDescription = row["ShortDescription"].ToString(),
						StatusId = Convert.ToInt32(row["StatusId"]),
						StatusName = row["StatusName"].ToString(),
						CategoryStatusMap = row.IsNull(categoryIndex) ? Convert.ToInt32(row["StatusId"]) : (int?)row[categoryIndex],
						DisplayProperties = row["DisplayProperties"].ToString()
					});
				}
			}
			return dbStatuses;
		}

	}
}
