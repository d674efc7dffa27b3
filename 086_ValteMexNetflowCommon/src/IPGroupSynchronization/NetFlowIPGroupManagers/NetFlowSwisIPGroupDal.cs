/*
 * Manages NetFlow IP groups through SWIS: it creates groups, renames them, replaces their IP
 * ranges and deletes some or all of them. Creation and renaming write entity properties directly,
 * then invoke a separate verb that marks IP groups as modified. Range changes and deletions are
 * handed to SWIS verbs, and their ManageIpGroupsResult is returned as received. Each call opens
 * its own proxy, and the URI lookup opens a second one inside the caller's.
 */
namespace ValteMex.Netflow.Common.IPGroupSynchronization.NetFlowIPGroupManagers
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Text.RegularExpressions;

	using ValteMex.Logging;
	using ValteMex.Netflow.Contracts.IPGroups;
	using ValteMex.Netflow.Utils;
	using ValteMex.Orion.Core.Common.Swis;

	public class NetFlowSwisIPGroupDal : INetFlowIPGroupDal
	{
		private static readonly Log Log = new Log();

		private readonly ISWISProxyProvider swisProxyProvider;

		private const string IpGroupEntityName = "Orion.Netflow.IPAddressGroups";
		private const string IpGroupUriPrefix = "^.*/Orion/Orion.Netflow.IPAddressGroups/IPAddressGroupID=";

		public NetFlowSwisIPGroupDal(ISWISProxyProvider swisProxyProvider)
		{
			this.swisProxyProvider = swisProxyProvider;
		}

		public int CreateIpGroup(string name, bool enabled)
		{
			var items = new Dictionary<string, object>
			{
				{ "Name", name },
				{ "Enabled", enabled }
			};

			int groupId;
			using (var swis = this.swisProxyProvider.GetProxy())
			{
				// The new group's ID is available only inside the returned URI, so it is parsed
				// from there.
				string newUriForGroup = swis.Create(IpGroupEntityName, items);

				groupId = this.GetGroupIdFromUri(newUriForGroup);

				Log.Debug($"Created new IP Group with ID {groupId} and Name {name}");
			}

			// The modified flag is set after the first proxy is disposed, and only once creation
			// and ID parsing have succeeded; a failure before this point leaves groups unmarked.
			this.SetIPGroupsAsUpdated();

			return groupId;
		}

		public ManageIpGroupsResult UpdateIpGroupName(int ipGroupId, string newName)
		{
			var items = new Dictionary<string, object>
			{
				{ "Name", newName }
			};

			using (var swis = this.swisProxyProvider.GetProxy())
			{
				string uriForGroup = this.GetUriForIpGroupWithId(ipGroupId);
				// An unknown ID is reported through the result code instead of an exception, and
				// the modified flag is not set in that case.
				if (uriForGroup == null)
				{
					Log.Error($"Updating of IP Group with ID {ipGroupId} failed. Group with ID {ipGroupId} not found.");
					return new ManageIpGroupsResult
					{
						Result = ManageIpGroupsResultCode.InvalidIpGroupId,
						Message = $"Group with ID {ipGroupId} not found",
						ApplicationCollisions = new ApplicationCollisions()
					};
				}

				swis.Update(uriForGroup, items);
			}

			this.SetIPGroupsAsUpdated();

			Log.Debug($"IP Group with ID {ipGroupId} updated. New name: {newName}");

			return ManageIpGroupsResult.SuccessResult;
		}

		public ManageIpGroupsResult SetIpRanges(int ipGroupId, IPRange[] ipRanges, bool autoResolveApplicationConflicts)
		{
			ManageIpGroupsResult manageIpGroupsResult;

			using (var swis = this.swisProxyProvider.GetProxy())
			{
				// Unlike create and rename, this path does not call SetIPGroupsAsUpdated; the
				// verb's result is passed back as is.
				manageIpGroupsResult = swis.Invoke<ManageIpGroupsResult>(IpGroupEntityName, "SetIPRanges", ipGroupId, ipRanges, autoResolveApplicationConflicts);

				Log.Debug($"IP Group Ranges for IP Group with ID {ipGroupId} was set to new values.");
			}

			return manageIpGroupsResult;
		}

		public ManageIpGroupsResult DeleteAllIpGroups(bool autoResolveAppConflicts)
		{
			ManageIpGroupsResult manageIpGroupsResult;

			using (var swis = this.swisProxyProvider.GetProxy())
			{
				manageIpGroupsResult = swis.Invoke<ManageIpGroupsResult>(IpGroupEntityName, "DeleteAllIpGroups", autoResolveAppConflicts);
			}

			return manageIpGroupsResult;
		}

		public ManageIpGroupsResult DeleteIpGroups(int[] ipGroupIds, bool autoResolveApplicationConflicts)
		{
			ManageIpGroupsResult manageIpGroupsResult;

			using (var swis = this.swisProxyProvider.GetProxy())
			{
				manageIpGroupsResult = swis.Invoke<ManageIpGroupsResult>(IpGroupEntityName, "DeleteIpGroups", ipGroupIds, autoResolveApplicationConflicts);

				// Logged after the verb returns, whatever result code it reports.
				Log.Debug($"IP Groups were deleted. IDs of deleted groups: {string.Join(",", ipGroupIds)}.");
			}

			return manageIpGroupsResult;
		}

		private void SetIPGroupsAsUpdated()
		{
			using (var swis = this.swisProxyProvider.GetProxy())
			{
				swis.Invoke<object>(IpGroupEntityName, "SetIpGroupsAsModified");

				Log.Debug($"IP Group were set as modified.");
			}
		}

		private int GetGroupIdFromUri(string uri)
		{
			// For example, ".../Orion/Orion.Netflow.IPAddressGroups/IPAddressGroupID=7" yields 7;
			// a URI without that segment throws ArgumentException.
			var regex = new Regex($"{IpGroupUriPrefix}(\\d+)");
			var match = regex.Match(uri);
			if (!match.Success || match.Groups.Count != 2)
			{
				throw new ArgumentException($"SWIS returns uri: {uri} with invalid format. Cannot extract ID.");
			}

			return int.Parse(match.Groups[1].Value);
		}

		private string GetUriForIpGroupWithId(int ipGroupId)
		{
			string query =
				$"\r\n" +
				$"SELECT Uri\r\n" +
				$"FROM {IpGroupEntityName}\r\n" +
				$"WHERE IPAddressGroupId = @ipGroupId\r\n" +
				$"WITH NOLOCK\r\n";

			using (var swis = this.swisProxyProvider.GetProxy())
			{
				DataTable groupData = swis.Query(query, new Dictionary<string, object> { { "ipGroupId", ipGroupId } });

				// Returns null when no group has this ID, which UpdateIpGroupName turns into an
				// InvalidIpGroupId result.
				if (groupData.HasData())
				{
					return Convert.ToString(groupData.Rows[0][0]);
				}

				return null;
			}
		}
	}
}
