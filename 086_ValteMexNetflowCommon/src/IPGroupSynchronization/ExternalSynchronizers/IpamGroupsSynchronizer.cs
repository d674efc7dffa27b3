/*
 * Mirrors IPAM subnets into NetFlow IP groups inside SQL Server transactions. SynchronizeNew
 * creates one group and its external relation row for a subnet, then loads the subnet's ranges.
 * Synchronize reloads ranges for the given subnets, resolves application collisions for the groups
 * that changed, and publishes them after commit. It then calls SynchronizeGroupNames, which
 * renames or deletes linked groups in a second transaction. SynchronizeInternal computes the range
 * difference through a #tmp table filled by bulk copy. Each data-changing path marks groups and
 * applications as modified before it commits.
 */
using ValteMex.Data.SQL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Netflow.Common.IPGroupSynchronization.DAL;
using ValteMex.Netflow.Common.IPGroupSynchronization.Exceptions;
using ValteMex.Netflow.Contracts.IPGroups;
using ValteMex.Netflow.Utils;
using ValteMex.Netflow.Utils.PropertyAccessors;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Common.IPGroupSynchronization.ExternalSynchronizers
{
	public class IpamGroupsSynchronizer : IIpamGroupsSynchronizer
	{
		/// <summary>
		/// Used both to cut group names and to size the Name column of #tmp in
		/// SynchronizeGroupNames. The external relation keeps the full name.
		/// </summary>
		private const int MaxGroupNameLength = 100;

		private readonly IIpamGroupsProvider groupsProvider;
		private readonly IOrionModulesInfoProvider orionModulesInfoProvider;
		private readonly IIPGroupsAndAppsFlagsUpdater ipGroupsAndAppsUpdater;
		private readonly IIpamSynchronizationEventPublisher eventPublisher;
		private readonly IApplicationCollisionsDal applicationCollisionsDal;

		/// <summary>
		/// Every dependency is required, and a null one throws ArgumentNullException.
		/// </summary>
		public IpamGroupsSynchronizer(IIpamGroupsProvider groupsProvider, IOrionModulesInfoProvider orionModulesInfoProvider,
			IIPGroupsAndAppsFlagsUpdater ipGroupsAndAppsUpdater, IIpamSynchronizationEventPublisher eventPublisher, IApplicationCollisionsDal applicationCollisionsDal)
		{
			if (groupsProvider == null)
				throw new ArgumentNullException("groupsProvider");
			if (orionModulesInfoProvider == null)
				throw new ArgumentNullException("orionModulesInfoProvider");
			if (ipGroupsAndAppsUpdater == null)
				throw new ArgumentNullException(nameof(ipGroupsAndAppsUpdater));
			if (eventPublisher == null)
				throw new ArgumentNullException(nameof(eventPublisher));
			if (applicationCollisionsDal == null)
				throw new ArgumentNullException("applicationCollisionsDal");

			this.groupsProvider = groupsProvider;
			this.orionModulesInfoProvider = orionModulesInfoProvider;
			this.ipGroupsAndAppsUpdater = ipGroupsAndAppsUpdater;
			this.eventPublisher = eventPublisher;
			this.applicationCollisionsDal = applicationCollisionsDal;
		}

		/// <summary>
		/// Returns false with no changes when the subnet already has a relation row. Throws when
		/// IPAM is unavailable or the subnet has no name. Otherwise returns whether any ranges were
		/// inserted. The new group and its relation are committed even when the subnet has no
		/// definitions; in that case the result is false.
		/// </summary>
		public bool SynchronizeNew(int subnetId)
		{
			if (!orionModulesInfoProvider.IsIPAMAvailable())
				throw new OrionModuleNotAvailableException("IPAM is not available. Operation is not allowed.", "IPAM");

			if (ExistRelationWithIpamSubnet(subnetId))
			{
				log.DebugFormat("Relation for IPAM subnet with ID {0} already exists. Operation skipped.", subnetId);
				return false;
			}

			string subnetName = groupsProvider.GetSubnetName(subnetId);


			if (subnetName == null)
			{
				throw new ArgumentException(String.Format("Synchronize new IPAM group with subnetId:{0} failed. Group not found",
					subnetId));
			}

			var subnetDefinitions = groupsProvider.GetSubnetDefinitionsForImport(subnetId).ToList();

			if (log.IsDebugEnabled)
				log.Debug(String.Format("Loaded {0} subnet definitions for import", subnetDefinitions.Count));

			using (var connection = DatabaseFunctions.CreateConnection())
			using (var transaction = connection.BeginTransaction())
			{
				// One batch inserts the enabled group, links it to the subnet and returns the new
				// id as the scalar result. The group gets the truncated name and the relation
				// keeps the full one.
				const string sql = @"
                DECLARE @ipGroupId int;
                INSERT INTO [dbo].[NetFlowIPGroups](Name, Enabled) VALUES(@name, 1);
                SET @ipGroupId = @@IDENTITY;

                INSERT INTO [dbo].[NetFlowIPGroupExternalRelation] (IPGroupID, ExternalIPGroupID, ExternalIPGroupName)
                VALUES
                (@ipGroupId,  @subnetId, @externalName);

                SELECT @ipGroupId";

				var groupCreateCommand = SqlHelper.GetTextCommand(sql);
				groupCreateCommand.Parameters.AddWithValue("subnetId", subnetId);
				groupCreateCommand.Parameters.AddWithValue("name", TruncateGroupName(subnetName));
				groupCreateCommand.Parameters.AddWithValue("externalName", subnetName);

				var groupId = Convert.ToInt32(SqlHelper.ExecuteScalar(groupCreateCommand, connection, transaction));
				// A zero id counts as a failed insert, and the rollback before the throw keeps
				// either row from surviving.
				if (groupId == 0)
				{
					log.Error("Insert into NetFlowIPGroupExternalRelation and NetFlowIPGroups failed.");

					transaction.Rollback();
					throw new InvalidOperationException("Synchronization failed. Cannot insert data.");
				}
				log.DebugFormat("New IP Group with ID {0} created", groupId);
				// IpRangeImport reads NetflowIPGroupId.Value, so every definition must carry the
				// new id before the bulk copy. Passing filtered as true limits deletions to this
				// group.
				subnetDefinitions.ForEach(n => n.NetflowIPGroupId = groupId);

				var changed = SynchronizeInternal(subnetDefinitions, connection, transaction, true).Any();
				if (changed)
				{
					SetGroupsAndAppsAsModified(connection, transaction);
				}

				transaction.Commit();

				return changed;
			}
		}

		/// <summary>
		/// Runs inside the caller's transaction, so the flags commit or roll back together with the
		/// data change.
		/// </summary>
		private void SetGroupsAndAppsAsModified(SqlConnection connection, SqlTransaction transaction)
		{
			ipGroupsAndAppsUpdater.SetIpGroupAsModifiedNow(connection, transaction);
			ipGroupsAndAppsUpdater.SetApplicationsAsModifiedNow(connection, transaction);

			log.Debug("IP Groups and Applications set as modified (timestamps and bool flags)");
		}

		/// <summary>
		/// Any relation row for the subnet id, meaning a count above zero, marks the subnet as
		/// already imported.
		/// </summary>
		private static bool ExistRelationWithIpamSubnet(int subnetId)
		{
			using (var command = SqlHelper.GetTextCommand(@"
                SELECT count(*) as RelationsCount
                FROM [dbo].[NetFlowIPGroupExternalRelation]
                WHERE ExternalIPGroupID = @subnetId"))
			{
				command.Parameters.AddWithValue("subnetId", subnetId);

				var result = SqlHelper.ExecuteScalar(command);

				return (int) result > 0;
			}
		}

		/// <summary>
		/// Compares the wanted ranges with NetFlowIPGroupRanges and returns the distinct ids of
		/// groups that gained or lost a range. With filtered set to false, every externally related
		/// group loses any range missing from #tmp; with true, only groups present in #tmp do.
		/// Example: #tmp holds group 5 ranges A and B, and the table holds B and C. A is inserted
		/// and C deleted, the group keeps a range so its relation stays, and the result is [5].
		/// </summary>
		private List<int> SynchronizeInternal(IEnumerable<IpamSubnetDefinition> groups, SqlConnection connection,
			SqlTransaction transaction, bool filtered)
		{
			// #tmp is scoped to the session, so it must be created on the same connection that the
			// bulk copy and the later command use.
			const string tmpCreate = @"CREATE TABLE #tmp (
                        [IPGroupID] [int] NOT NULL,
                        [Low][bigint] NOT NULL,
                        [High][bigint] NOT NULL,
                        [CIDRPrefix][int] NOT NULL
                )";
			SqlHelper.ExecuteNonQuery(SqlHelper.GetTextCommand(tmpCreate), connection, transaction);

			using (var dataReader = new EnumerableDataReader<IpRangeImport>(new SingleTypeAccessor<IpRangeImport>()
				.AddColumn("IPGroupID", n => n.IPGroupID)
				.AddColumn("Low", n => n.Low)
				.AddColumn("High", n => n.High)
				.AddColumn("CIDRPrefix", n => n.CidrPrefix), groups.Select(n => new IpRangeImport(n))))
			{
				SqlHelper.ExecuteBulkCopy("#tmp", dataReader, connection, transaction, SqlBulkCopyOptions.TableLock);
			}

			// An empty string lifts the restriction, letting the deletion reach all externally
			// related groups.
			var additionalJoin = filtered ? "AND b.IPGroupID IN (SELECT t.IPGroupID FROM #tmp t)" : string.Empty;

			// Groups left with no ranges are unlinked from IPAM. Those still referenced in
			// NetFlowAppIPGroups get Direction -1 so collision resolution can remove them, and the
			// rest are deleted. The UNION returns each changed id only once.
			using (var syncCommand = SqlHelper.GetTextCommand($@"
DECLARE @count INT
SET @count = 0
DECLARE @insertedRangesGroups TABLE  ( IPGroupID INT )

INSERT INTO NetFlowIPGroupRanges
OUTPUT INSERTED.IPGroupID INTO @insertedRangesGroups
SELECT a.IPGroupID, a.Low, a.High, a.CIDRPrefix FROM #tmp a
    LEFT JOIN NetFlowIPGroupRanges b ON a.IPGroupID = b.IPGroupID AND a.Low = b.Low AND a.High = b.High AND a.CIDRPrefix = b.CIDRPrefix
WHERE b.IPGroupID IS NULL

DECLARE @missingGroups TABLE  ( IPGroupID INT )

DELETE FROM b
OUTPUT DELETED.IPGroupID INTO @missingGroups
FROM NetFlowIPGroupRanges b
JOIN NetFlowIPGroupExternalRelation e ON e.IPGroupID = b.IPGroupID
LEFT JOIN #tmp a ON a.IPGroupID = b.IPGroupID AND a.Low = b.Low AND a.High = b.High AND a.CIDRPrefix = b.CIDRPrefix
WHERE a.IPGroupID IS NULL {additionalJoin}


-- Unlink IPAM and NTA group if group has no ranges
DELETE FROM er
FROM NetFlowIPGroupExternalRelation er
INNER JOIN @missingGroups m ON m.IPGroupID = er.IPGroupID
LEFT JOIN NetFlowIPGroupRanges r ON r.IPGroupID = m.IPGroupID
WHERE r.IPGroupID IS NULL

-- Mark IP Groups without ranges linked to apps in AppIPGroups table as to delete. 
-- IP Groups will be deleted during application collision auto-resolving (auto-resolve require existing record for such groups)
UPDATE ag 
SET ag.Direction = -1  
FROM NetFlowAppIPGroups ag
INNER JOIN @missingGroups m ON ag.IPGroupID = m.IPGroupID
LEFT JOIN NetFlowIPGroupRanges r ON r.IPGroupID = m.IPGroupID
WHERE ag.IPGroupID IS NOT NULL AND r.IPGroupID IS NULL

-- DELETE IP Groups without ranges not linked to apps
DELETE g 
FROM NetFlowIPGroups g
INNER JOIN @missingGroups m ON g.IPGroupID = m.IPGroupID
LEFT JOIN NetFlowAppIPGroups ag ON ag.IPGroupID = g.IPGroupID
LEFT JOIN NetFlowIPGroupRanges r ON r.IPGroupID = m.IPGroupID
WHERE ag.IPGroupID IS NULL AND r.IPGroupID IS NULL

-- Return ids of changed IP Groups
SELECT DISTINCT IPGroupID
FROM @insertedRangesGroups
UNION
SELECT DISTINCT IPGroupID
FROM @missingGroups
"))
			using (var reader = SqlHelper.ExecuteReader(syncCommand, connection, transaction))
			{
				var changeIds = new List<int>();
				while (reader.Read())
				{
					changeIds.Add(reader.GetInt32(0));
				}
				return changeIds;
			}


		}

		/// <summary>
		/// Collision resolution and the modified flags run only when some group changed, and both
		/// happen inside the range transaction. Collisions are published only after the commit
		/// succeeds. The name sync runs afterwards in its own transaction, and its result is ORed
		/// in.
		/// </summary>
		public bool Synchronize(params int[] changedSubnetIds)
		{
			if (!orionModulesInfoProvider.IsIPAMAvailable())
				throw new OrionModuleNotAvailableException("IPAM is not available. Operation is not allowed.", "IPAM");

			var subnetDefinitions = groupsProvider.GetSubnetDefinitions(changedSubnetIds);
			bool synchronizationResult = false;
			List<ApplicationCollision> collisions = null;
			using (var connection = DatabaseFunctions.CreateConnection())
			using (var transaction = connection.BeginTransaction())
			{
				var changedIds = SynchronizeInternal(subnetDefinitions, connection, transaction,
					changedSubnetIds?.Any() ?? false); // filter only for changes when ids are present
				if (log.IsDebugEnabled)
					log.Debug("SynchronizeInternal (update of: IPGroups., IPGroupRanges, IPGroupExternalRelation) completes. Changed IP Group ID's: " +
							  SerializeIds(changedIds));

				if (changedIds.Any())
				{
					log.Debug("IP Groups were changed. Starting with Application Collision detection and resolution.");
					synchronizationResult = true;
					collisions = applicationCollisionsDal.ResolveApplicationCollisions(changedIds, connection, transaction);
					SetGroupsAndAppsAsModified(connection, transaction);
				}

				transaction.Commit();
			}

			if (collisions != null && collisions.Any())
			{
				log.DebugFormat("There were {0} automatically resolved collisions. Applications deleted by auto resolve will be written to event log.", collisions.Count);
				eventPublisher.PublishCollisionsResolvedEvent(collisions);
			}

			synchronizationResult |= SynchronizeGroupNames(changedSubnetIds);

			return synchronizationResult;
		}

		/// <summary>
		/// A change with a null Name deletes the NetFlow group. Otherwise the group gets the
		/// truncated name and its relation gets the full name. Returns true only when something was
		/// deleted; renames alone set no flags and return false. With no changes, no connection is
		/// opened.
		/// </summary>
		internal bool SynchronizeGroupNames(params int[] changedSubnetIds)
		{

			var nameChanges = groupsProvider.GetSubnetChanges(changedSubnetIds).ToList();
			if (log.IsDebugEnabled)
			{
				log.Debug("Starting synchronization of IP Group names");
				log.Debug($"Loaded {nameChanges.Count} changes off directly linked IPAM groups - group name changed or group deleted.");
				log.Debug("Directly linked IPAM groups with change ID's: " + SerializeIds(nameChanges.Select(c => c.NetflowIPGroupId).ToList()));
			}
			
			if (nameChanges is null || !nameChanges.Any())
			{
				log.Debug("No changes of directly linked IPAM groups (rename or delete) found. Synchronization of IP Group names finished.");
				return false;
			}

			using (var connection = DatabaseFunctions.CreateConnection())
			using (var transaction = connection.BeginTransaction())
			{
				var tmpCreate = String.Format(@"CREATE TABLE #tmp (
                            [IPGroupID] [int] NOT NULL,
                            [FullName] [nvarchar](510) NULL,
                            [Name] [nvarchar]({0}) NULL,

                    )", MaxGroupNameLength);
				SqlHelper.ExecuteNonQuery(SqlHelper.GetTextCommand(tmpCreate), connection, transaction);

				using (var dataReader = new EnumerableDataReader<IpamSubnetChange>(new SingleTypeAccessor<IpamSubnetChange>()
					.AddColumn("IPGroupID", n => n.NetflowIPGroupId)
					.AddColumn("FullName", n => n.Name)
					.AddColumn("Name", n => TruncateGroupName(n.Name)), nameChanges))
				{
					SqlHelper.ExecuteBulkCopy("#tmp", dataReader, connection, transaction, SqlBulkCopyOptions.TableLock);
				}

				log.DebugFormat("Temporary table of filtered IP Group ID's populated with {0} changes", nameChanges.Count);

				const string sql = @"
DELETE g
FROM dbo.NetFlowIPGroups g
INNER JOIN #tmp t ON t.IPGroupID = g.IPGroupID AND t.Name IS NULL

UPDATE g SET g.Name = t.Name
FROM dbo.NetFlowIPGroups g
JOIN #tmp t ON t.IPGroupID = g.IPGroupID AND t.Name IS NOT NULL

UPDATE g SET g.ExternalIPGroupName = t.FullName
FROM dbo.NetFlowIPGroupExternalRelation g
JOIN #tmp t ON t.IPGroupID = g.IPGroupID AND t.Name IS NOT NULL";

				SqlHelper.ExecuteNonQuery(SqlHelper.GetTextCommand(sql), connection, transaction);
				log.Debug("Synchronization of IP Group names finished. Deleted IPAM groups deleted from NTA, IP Group names updated");
				// TruncateGroupName keeps null as null, so deleted subnets reach #tmp with a NULL
				// Name and match the DELETE.
				var hasDeletions = nameChanges.Any(n => n.Name == null);
				if (hasDeletions)
				{
					SetGroupsAndAppsAsModified(connection, transaction);
				}

				transaction.Commit();

				return hasDeletions;
			}			
		}

		private string TruncateGroupName(string name)
		{
			return StringTruncate(name, MaxGroupNameLength);
		}

		/// <summary>
		/// Null stays null because the lifted comparison is false. Example: with a length of 100, a
		/// 120-character name returns its first 100 characters and a 100-character name is returned
		/// unchanged.
		/// </summary>
		private string StringTruncate(string value, int length)
		{
			if (value?.Length > length)
			{
				return value.Substring(0, length);
			}
			return value;
		}

		/// <summary>
		/// Joins int ids with commas. A null list gives "NULL" and an empty list gives an empty
		/// string.
		/// </summary>
		private string SerializeIds(IEnumerable<int> ids)
		{
			if (ids != null)
			{
				return String.Join(",", ids);
			}
			return "NULL";
		}

		/// <summary>
		/// Picked for the int? ids of name changes. Null ids are dropped, and when none remain the
		/// text says so.
		/// </summary>
		private string SerializeIds(ICollection<int?> ids)
		{
			var definedIds = ids.Where(id => id.HasValue)
							.ToList();
			if (definedIds.Count != 0)
			{
				return string.Join(",", definedIds);
			}
			return "(ALL ID's are null)";
		}

		/// <summary>
		/// One #tmp row per subnet definition. A null NetflowIPGroupId makes .Value throw
		/// InvalidOperationException. Low and High are filled by IPAddressConvertor from the
		/// address and prefix.
		/// </summary>
		private class IpRangeImport
		{
			public readonly int IPGroupID;
			public readonly int CidrPrefix;
			public readonly long Low;
			public readonly long High;

			public IpRangeImport(IpamSubnetDefinition group)
			{
				IPGroupID = group.NetflowIPGroupId.Value;
				CidrPrefix = group.Cidr;

				IPAddressConvertor.SplitAndValidateCidr(group.Address, group.Cidr, out Low, out High);
			}
		}

		private static readonly Log log = new Log();
	}
}
