/*
 * Reads nodes from the NodesData table as ID and caption pairs, either all rows or the one with a
 * given ID. Database errors are logged and rethrown, while a node that is not found yields null
 * rather than an exception.
 */
using ValteMex.Logging;
using ValteMex.Data.SQL;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.DataAccess
{
	internal sealed class NodesRepository : INodesRepository
	{
		private static readonly Log s_logger = new Log(typeof(NodesRepository));

		private const string ListSql =
			"SELECT [NodeID], [Caption] FROM [NodesData]";

		private const string GetDetailsSql =
			"SELECT [NodeID], [Caption] FROM [NodesData] WHERE [NodeID] = @NodeId";

		/// <summary>
		/// Returns rows in whatever order the database yields, since the query has no ORDER BY; an
		/// empty table gives an empty list.
		/// </summary>
		public IEnumerable<Node> List()
		{
			var results = new List<Node>();
			try
			{
				using (var cmd = SqlHelper.GetTextCommand(ListSql))
				using (var reader = SqlHelper.ExecuteReader(cmd))
				{
					while (reader.Read())
					{
						results.Add(CreateNodeFromReader(reader));
					}
				}
			}
			catch (Exception ex)
			{
				s_logger.Error("List error.", ex);
				throw;
			}
			return results;
		}

		public NodeDetails GetDetails(int nodeId)
		{
			try
			{
				using (var cmd = SqlHelper.GetTextCommand(GetDetailsSql))
				{
					cmd.Parameters.AddWithValue("@NodeId", nodeId);
					using (var reader = SqlHelper.ExecuteReader(cmd))
					{
						// Only the first row is mapped; with no match the method falls through to
						// return null.
						if (reader.Read())
						{
							return CreateNodeDetailsFromReader(reader);
						}
					}
				}
			}
			catch (Exception ex)
			{
				s_logger.Error("GetDetails error.", ex);
				throw;
			}
			return null;
		}

		private static Node CreateNodeFromReader(System.Data.IDataReader reader)
		{
			return new Node
			{
				NodeId = DatabaseFunctions.GetInt32(reader, "NodeID"),
				Caption = DatabaseFunctions.GetString(reader, "Caption")
			};
		}

		/// <summary>
		/// Maps the same two columns as CreateNodeFromReader, but into NodeDetails.
		/// </summary>
		private static NodeDetails CreateNodeDetailsFromReader(System.Data.IDataReader reader)
		{
			return new NodeDetails
			{
				NodeId = DatabaseFunctions.GetInt32(reader, "NodeID"),
				Caption = DatabaseFunctions.GetString(reader, "Caption")
			};
		}
	}
}
