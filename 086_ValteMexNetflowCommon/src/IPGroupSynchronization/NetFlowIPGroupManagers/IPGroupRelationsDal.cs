/*
 * Creates, reads, updates and deletes the stored links between NetFlow IP groups and external
 * group IDs through SWIS. Create parses the new relation's ID out of the URI that SWIS returns,
 * while update and delete first look up a relation's URI by ID in a separate query. Reads
 * left-join the NetFlow group to pick up its name. Each operation opens its own proxy, and the URI
 * lookup opens a second one while the caller's proxy is still open.
 */
namespace ValteMex.Netflow.Common.IPGroupSynchronization.NetFlowIPGroupManagers
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Text.RegularExpressions;

	using ValteMex.Logging;
	using ValteMex.Orion.Core.Common.Swis;

	public class IPGroupRelationsDal : IIPGroupRelationsDal
	{
		private const string IpGroupsRelationEntityName = "Orion.Netflow.IPGroupExternalRelation";
		private const string IpGroupEntityName = "Orion.Netflow.IPAddressGroups";
		private const string IpGroupRelationUriPrefix = "^.*/Orion/Orion.Netflow.IPGroupExternalRelation/RelationID=";

		private static readonly Log Log = new Log();

		private readonly ISWISProxyProvider swisProxyProvider;

		public IPGroupRelationsDal(ISWISProxyProvider swisProxyProvider)
		{
			this.swisProxyProvider = swisProxyProvider;
		}

		/// <summary>
		/// The NetFlow group ID may be null, which creates a relation with no group yet. The
		/// returned object carries an empty name because no group name is read back.
		/// </summary>
		public IPGroupsRelation CreateRelation(int? ntaIpGroupId, int externalIpGroupId)
		{
			var items = new Dictionary<string, object>
			{
				{ "IPGroupID", ntaIpGroupId },
				{ "ExternalIPGroupID", externalIpGroupId }
			};

			// The proxy stays open until the returned URI is parsed, so a parse failure still
			// disposes it.
			using (var swis = this.swisProxyProvider.GetProxy())
			{
				string newUriForGroup = swis.Create(IpGroupsRelationEntityName, items);
				int relationId = this.GetRelationIdFromUri(newUriForGroup);

				Log.Debug($"Created new Relation between synchronized IP Groups with ID {relationId}. NTA ipGroupId:{ntaIpGroupId}, externalIpGroupId:{externalIpGroupId}");

				return new IPGroupsRelation
				{
					NetFlowIpGroupId = ntaIpGroupId,
					ExternalIpGroupId = externalIpGroupId,
					Id = relationId,
					NetFlowIpGroupName = string.Empty
				};
			}
		}

		public void DeleteRelation(int relationId)
		{
			using (var swis = this.swisProxyProvider.GetProxy())
			{
				// The URI lookup reads the first row of its result, so the relation must exist
				// before it is deleted.
				string uriForRelation = this.GetUriForRelationWithId(relationId);

				swis.Delete(uriForRelation);

				Log.Debug($"Relation between synchronized IP Groups with ID {relationId} was deleted.");
			}
		}

		public void UpdateRelation(int relationId, int? newNetFlowIpGroupId)
		{
			// A null target group clears the relation's group, as the interface describes.
			var items = new Dictionary<string, object>
			{
				{ "IPGroupID", newNetFlowIpGroupId }
			};

			using (var swis = this.swisProxyProvider.GetProxy())
			{
				// Update has the same precondition: the relation must exist so its URI lookup can
				// read a row.
				string uriForRelation = this.GetUriForRelationWithId(relationId);

				swis.Update(uriForRelation, items);

				Log.Debug($"Relation between synchronized IP Groups with ID {relationId} was updated. Properties {string.Join(",", items.Keys)} were changed.");
			}
		}

		public IPGroupsRelation GetRelation(int relationId)
		{
			// The left join keeps a relation whose IPGroupID is null or has no matching group.
			const string query =
				"\r\n" +
				"SELECT L.RelationID, L.IPGroupID, g.Name, L.ExternalIPGroupID\r\n" +
				"FROM Orion.Netflow.IPGroupExternalRelation L\r\n" +
				"LEFT JOIN Orion.Netflow.IPAddressGroups g on L.IPGroupID = g.IPAddressGroupId\r\n" +
				"WHERE L.RelationID = @relationId\r\n" +
				"WITH NOLOCK\r\n";

			DataTable resultTable;
			using (var swis = this.swisProxyProvider.GetProxy())
			{
				resultTable = swis.Query(query, new Dictionary<string, object> { { "relationId", relationId } });
			}

			// Returns null when no relation has this ID.
			return CreateRelationsFromTable(resultTable).FirstOrDefault();
		}

		public IPGroupsRelation[] GetRelations()
		{
			const string query =
				"\r\n" +
				"SELECT L.RelationID, L.IPGroupID, g.Name, L.ExternalIPGroupID\r\n" +
				"FROM Orion.Netflow.IPGroupExternalRelation L\r\n" +
				"LEFT JOIN Orion.Netflow.IPAddressGroups g on L.IPGroupID = g.IPAddressGroupId\r\n" +
				"WITH NOLOCK\r\n";

			DataTable resultTable;
			using (var swis = this.swisProxyProvider.GetProxy())
			{
				resultTable = swis.Query(query);
			}

			return CreateRelationsFromTable(resultTable);
		}

		/// <summary>
		/// Maps rows by column name in result order. A null IPGroupID becomes a null ID, and a null
		/// Name becomes an empty string because Convert.ToString turns DBNull into "".
		/// </summary>
		private static IPGroupsRelation[] CreateRelationsFromTable(DataTable resultTable)
		{
			int i = 0;
			var relations = new IPGroupsRelation[resultTable.Rows.Count];
			foreach (DataRow row in resultTable.Rows)
			{
				relations[i] = new IPGroupsRelation
				{
					Id = Convert.ToInt32(row["RelationID"]),
					NetFlowIpGroupId = row.IsNull("IPGroupID") ? null : Convert.ToInt32(row["IPGroupID"]),
					NetFlowIpGroupName = Convert.ToString(row["Name"]),
					ExternalIpGroupId = Convert.ToInt32(row["ExternalIPGroupID"])
				};

				i++;
			}

			return relations;
		}

		private string GetUriForRelationWithId(int relationId)
		{
			string query =
				$"\r\n" +
				$"SELECT Uri\r\n" +
				$"FROM {IpGroupsRelationEntityName}\r\n" +
				$"WHERE RelationID = @relationId\r\n" +
				$"WITH NOLOCK\r\n";

			using (var swis = this.swisProxyProvider.GetProxy())
			{
				return Convert.ToString(swis.Query(query, new Dictionary<string, object> { { "relationId", relationId } }).Rows[0][0]);
			}
		}

		private int GetRelationIdFromUri(string uri)
		{
			// The prefix accepts any host part before "/Orion/". For example,
			// ".../Orion/Orion.Netflow.IPGroupExternalRelation/RelationID=42" yields 42; only the
			// digits right after "RelationID=" are captured.
			var regex = new Regex($"{IpGroupRelationUriPrefix}(\\d+)");
			var match = regex.Match(uri);
			if (!match.Success || match.Groups.Count != 2)
			{
				throw new ArgumentException($"SWIS returns uri: {uri} with invalid format. Cannot extract ID.");
			}

			// A digit run too long for int makes int.Parse throw OverflowException.
			return int.Parse(match.Groups[1].Value);
		}
	}
}
