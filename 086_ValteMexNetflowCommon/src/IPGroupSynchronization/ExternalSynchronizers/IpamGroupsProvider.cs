/*
 * Reads IPAM subnet data through SWIS queries for NetFlow IP group synchronization. It finds which
 * related groups have a changed or missing subnet name, which address/CIDR ranges fall under each
 * related external group, and a single subnet's name. Each method opens a proxy from the injected
 * provider, runs one parameterized query and disposes the proxy before rows become result objects.
 * The two definition queries share one row reader, and group types are limited to the values in
 * IPAMConstants.
 */
namespace ValteMex.Netflow.Common.IPGroupSynchronization.ExternalSynchronizers
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;

	using ValteMex.Netflow.Utils;

	public static class IPAMConstants
	{
		public const string ShortModuleName = "IPAM";

		public static readonly int[] SupportedGroupTypes = Enum.GetValues(typeof(GroupType)).Cast<int>().ToArray();

		public enum GroupType
		{
			Root = 1,
			Group = 2,
			Supernet = 4,
			Subnet = 8
		}
	}

	public class IpamGroupsProvider : IIpamGroupsProvider
	{
		private readonly ISWISProxyProvider swisProxyProvider;

		public IpamGroupsProvider(ISWISProxyProvider swisProxyProvider)
		{
			this.swisProxyProvider = swisProxyProvider ?? throw new ArgumentNullException("swisProxyProvider");
		}

		/// <summary>
		/// <see cref="IIpamGroupsProvider.GetSubnetChanges(int[])"/>
		/// </summary>
		public IEnumerable<IpamSubnetChange> GetSubnetChanges(params int[] changedSubnetIds)
		{
			// The ID filter is appended only when IDs are given; with null or an empty array the
			// query compares every relation.
			var addedFilter = string.Empty;
			if (changedSubnetIds?.Any() == true)
			{
				addedFilter = " AND r.ExternalIPGroupID IN @changedGroupIds";
			}

			DataTable dataTable;
			using (var swis = this.swisProxyProvider.GetProxy())
			{
				// Because the method is an iterator, this query runs only once the caller starts
				// enumerating. The left join keeps relations whose subnet no longer exists: a
				// relation stored as "A" whose subnet is now "B" yields (IPGroupID, "B"), and a
				// vanished subnet yields (IPGroupID, null).
				dataTable = swis.Query(
					$"SELECT DISTINCT r.IPGroupID, s.FriendlyName \r\n" +
					$"FROM Orion.Netflow.IPGroupExternalRelation r\r\n" +
					$"LEFT JOIN IPAM.Subnet s ON s.SubnetId = r.ExternalIPGroupID\r\n" +
					$"WHERE ( s.FriendlyName != r.ExternalIPGroupName OR s.FriendlyName IS NULL OR r.ExternalIPGroupName IS NULL ) {addedFilter}\r\n" +
					$"WITH NOLOCK",
					new Dictionary<string, object>
						{
							{ "changedGroupIds", changedSubnetIds },
						});
			}

			if (dataTable.Rows.Count == 0)
			{
				yield break;
			}

			foreach (var row in dataTable.Rows.Cast<DataRow>())
			{
				yield return new IpamSubnetChange
				{
					NetflowIPGroupId = row[0] is DBNull ? null : Convert.ToInt32(row[0]),
					Name = row[1] as string,
				};
			}
		}

		/// <summary>
		/// <see cref="IIpamGroupsProvider.GetSubnetDefinitions(int[])"/>
		/// </summary>
		public IEnumerable<IpamSubnetDefinition> GetSubnetDefinitions(params int[] changedSubnetIds)
		{
			var parentSubnetIdFilter = string.Empty;
			if (changedSubnetIds != null && changedSubnetIds.Any())
			{
				// Keeps only related groups that are ancestors of a changed group, so a change to
				// one subnet refreshes every related group above it.
				parentSubnetIdFilter = "AND a.AncestorGroupId IN ( SELECT AncestorGroupId FROM IPAM.GroupAncestors WHERE  GroupId IN @changedGroupIds )";
			}

			// Each relation is joined through the ancestor table to all subnets below its external
			// group on the same instance site, giving one row per (NetFlow group, address, CIDR).
			// The null checks keep DBNull out of the reader's casts.
			string query = "SELECT DISTINCT r.IPGroupID, s.Address, s.CIDR\r\n" +
			               "FROM Orion.Netflow.IPGroupExternalRelation r\r\n" +
			               "INNER JOIN IPAM.GroupAncestors a ON a.AncestorGroupId = r.ExternalIPGroupID AND a.InstanceSiteId = r.InstanceSiteId\r\n" +
			               "INNER JOIN IPAM.Subnet s ON a.GroupId = s.SubnetId AND a.InstanceSiteId = s.InstanceSiteId\r\n" +
			               "WHERE s.CIDR IS NOT NULL AND s.Address iS NOT NULL AND s.GroupType IN @groupTypes " + parentSubnetIdFilter +
			               "\r\nWITH NOLOCK";

			DataTable resultTable;
			using (var swis = this.swisProxyProvider.GetProxy())
			{
				resultTable = swis.Query(
					query,
					new Dictionary<string, object>
					{
						{ "changedGroupIds", changedSubnetIds },
						{ "groupTypes", IPAMConstants.SupportedGroupTypes }
					});
			}

			return this.ReadIpamSubnetDefinitions(resultTable);
		}

		/// <summary>
		/// <see cref="IIpamGroupsProvider.GetSubnetDefinitionsForImport(int)"/>
		/// </summary>
		public IEnumerable<IpamSubnetDefinition> GetSubnetDefinitionsForImport(int subnetId)
		{
			// IPGroupID is a NULL literal, so every definition comes back without a NetFlow group
			// ID; rows cover the subnets whose ancestor is subnetId.
			const string query =
				"\r\n" +
				"SELECT DISTINCT NULL as IPGroupID, s.Address, s.CIDR\r\n" +
				"FROM IPAM.GroupAncestors a\r\n" +
				"INNER JOIN IPAM.Subnet s ON s.SubnetId = a.GroupId AND a.InstanceSiteId = s.InstanceSiteId\r\n" +
				"WHERE a.AncestorGroupId = @subnetId\r\n    AND s.CIDR IS NOT NULL AND s.Address IS NOT NULL AND s.GroupTYPE IN @groupTypes";

			DataTable resultTable;
			using (var swis = this.swisProxyProvider.GetProxy())
			{
				resultTable = swis.Query(query, new Dictionary<string, object>
				{
					{ "subnetId" ,subnetId },
					{ "groupTypes", IPAMConstants.SupportedGroupTypes }
				});
			}

			return this.ReadIpamSubnetDefinitions(resultTable);
		}

		/// <summary>
		/// Maps rows lazily by position: column 0 becomes a nullable group ID, column 1 is cast to
		/// string and column 2 becomes a 16-bit CIDR.
		/// </summary>
		private IEnumerable<IpamSubnetDefinition> ReadIpamSubnetDefinitions(DataTable subnetDefinitionsTable)
		{
			foreach (DataRow row in subnetDefinitionsTable.Rows.Cast<DataRow>())
			{
				yield return new IpamSubnetDefinition
				{
					NetflowIPGroupId = row[0] is DBNull ? null : Convert.ToInt32(row[0]),
					Address = (string)row[1],
					Cidr = Convert.ToInt16(row[2])
				};
			}
		}

		/// <summary>
		/// <see cref="IIpamGroupsProvider.GetSubnetName(int)"/>
		/// </summary>
		public string GetSubnetName(int subnetId)
		{
			const string query =
				"\r\n" +
				"SELECT DISTINCT FriendlyName\r\n" +
				"FROM IPAM.Subnet\r\n" +
				"WHERE SubnetId = @subnetId AND GroupType IN @groupTypes\r\n";

			var queryParams = new Dictionary<string, object>
			{
				{ "subnetId", subnetId },
				{ "groupTypes", IPAMConstants.SupportedGroupTypes }
			};

			using (var swis = this.swisProxyProvider.GetProxy())
			{
				DataTable subnetData = swis.Query(query, queryParams);

				// Only the first row's name is used; when the query yields no data, or the name is
				// null, the method returns null.
				if (subnetData.HasData())
				{
					return subnetData.Rows[0][0] as string;
				}
			}

			return null;
		}
	}
}
