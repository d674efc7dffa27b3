/*
 * Persists link aggregation groups in the Etherchannels table and ties topology links to them
 * through the EtherchannelId column of TopologyData, where 0 means no group. StoreAll has
 * StoreChannels renumber and insert the groups, then has StoreChannelLinks mark links with those
 * new ids. GetAll reverses this: it reads the groups and attaches the ids of the links whose
 * EtherchannelId matches. Clear empties only the Etherchannels table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Topology.Etherchannel;

namespace ValteMex.NTM.Data.DAL.Topology
{
    public class EtherchannelDAL : DirectDatabaseAccessorBase, IEtherchannelDataAccessor
    {
        public List<EtherchannelEntry> GetAll()
        {
            InitValidator();

            var channels = sqlHelper.ExecuteDataTable("SELECT * FROM [Etherchannels]")
                .AsEnumerable()
                .Select(t => new EtherchannelEntry
                {
                    EtherchannelId = t.Field<int>("EtherchannelId"),
                    SourceNodeId = t.Field<int>("SourceNodeId"),
                    SourceInterfaceId = t.Field<int>("SourceInterfaceId"),
                    TargetNodeId = t.Field<int>("TargetNodeId"),
                    TargetInterfaceId = t.Field<int>("TargetInterfaceId"),
                    ChannelType = (EtherchannelType) t.Field<int>("ChannelType"),
                })
                .ToList();

            // Only links that belong to some group are read. Id is read as a 64-bit value and
            // narrowed with Convert.ToInt32, which throws for values beyond the int range.
            var linksInChannel = sqlHelper.ExecuteDataTable("SELECT Id, EtherchannelId FROM [TopologyData] WHERE EtherchannelId <> 0")
                .AsEnumerable()
                .ToList();

            foreach (var row in linksInChannel)
            {
                // Each link does a linear search of the groups. A link whose group id matches no
                // entry is skipped by the null-conditional call.
                var etherchannel = channels.FirstOrDefault(x => x.EtherchannelId == row.Field<int>("EtherchannelId"));
                etherchannel?.Links.Add(Convert.ToInt32(row.Field<long>("Id")));
            }

            return channels;
        }

        public void StoreChannels(List<EtherchannelEntry> channels)
        {
            InitValidator();

            if (channels == null)
            {
                throw new ArgumentNullException(nameof(channels));
            }

            if (channels.Count == 0)
            {
                return;
            }

            // Ids are reassigned as 1, 2, 3 and so on in list order on the caller's own objects,
            // replacing any ids read earlier. Starting at 1 keeps them off 0, the no-group value.
            // StoreChannelLinks relies on these assigned ids.
            var groupIdSeed = 1;
            foreach (var c in channels)
            {
                c.EtherchannelId = groupIdSeed++;
            }

            var etherchannelIdParameter = provider.ProvideDbParameter("EtherchannelId", DbType.Int32);
            var sourceNodeIdParameter = provider.ProvideDbParameter("SourceNodeId", DbType.Int32);
            var sourceInterfaceIdParameter = provider.ProvideDbParameter("SourceInterfaceId", DbType.Int32);
            var targetNodeIdParameter = provider.ProvideDbParameter("TargetNodeId", DbType.Int32);
            var targetInterfaceIdParameter = provider.ProvideDbParameter("TargetInterfaceId", DbType.Int32);
            var channelTypeParameter = provider.ProvideDbParameter("ChannelType", DbType.Int32);

            // Each ArrayList matches the parameter list below by position, so both orders must
            // change together. ChannelType is stored as its int value.
            var multiQueryArgs = channels.Select(entry => new ArrayList
                {
                    entry.EtherchannelId,
                    entry.SourceNodeId,
                    entry.SourceInterfaceId,
                    entry.TargetNodeId,
                    entry.TargetInterfaceId,
                    (int) entry.ChannelType,
                })
                .ToList();

            sqlHelper.ExecuteNonQuery(null,
                @"INSERT INTO [Etherchannels]
            (EtherchannelId, SourceNodeId, SourceInterfaceId, TargetNodeId, TargetInterfaceId, ChannelType)
            VALUES
            (@EtherchannelId, @SourceNodeId, @SourceInterfaceId, @TargetNodeId, @TargetInterfaceId, @ChannelType)",
                new List<DbParameter>
                {
                    etherchannelIdParameter,
                    sourceNodeIdParameter,
                    sourceInterfaceIdParameter,
                    targetNodeIdParameter,
                    targetInterfaceIdParameter,
                    channelTypeParameter
                }, multiQueryArgs);
        }

        private void StoreChannelLinks(List<EtherchannelEntry> channels)
        {
            // Every link is detached first, so links of groups no longer in the list end with 0.
            // Running this reset after the per-group updates would wipe them.
            sqlHelper.ExecuteNonQuery(
                @"UPDATE [TopologyData] SET EtherchannelId = 0");

            foreach (var channel in channels)
            {
                // A group without links is skipped, since an empty IN list would not be valid SQL.
                // Links [4, 7] of group 2 give SET EtherchannelId = 2 WHERE Id in (4,7).
                if (channel.Links.Any())
                {
                    sqlHelper.ExecuteNonQuery($@"Update [TopologyData] SET EtherchannelId = {channel.EtherchannelId} WHERE Id in ({string.Join(",", channel.Links)})");
                }
            }
        }

        public void StoreAll(List<EtherchannelEntry> channels)
        {
            InitValidator();

            if (channels == null)
            {
                throw new ArgumentNullException(nameof(channels));
            }

            // An empty list returns before anything runs, so existing link marks in TopologyData
            // stay unchanged.
            if (channels.Count == 0)
            {
                return;
            }

            StoreChannels(channels);
            StoreChannelLinks(channels);
        }

        public void Clear()
        {
            InitValidator();

            // EtherchannelId values in TopologyData are left as they are.
            sqlHelper.ExecuteNonQuery(@"DELETE FROM [Etherchannels]");
        }
    }
}
