/*
 * Converts PAgP EtherChannel polling results into two record lists, channel membership and
 * per-port protocol configuration, and stores both through one PAgP accessor. Handle parses first,
 * since ParseResults needs no storage. It then initializes the data accessor factory and calls
 * StoreChannels followed by StoreConfigs, each even when its list is empty. Results without a node
 * id or of another type are logged and skipped. A result missing one table still contributes the
 * other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Topology.Etherchannel;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.ResultsProcessing;
using ValteMex.NTM.Pollers.Topology.Results.Etherchannel;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.BusinessLayer.Polling.ResultHandlers
{
    internal class PagpEtherchannelHandler : IPollingResultsHandler
    {
        private static readonly Log log = new Log();

        public string Description => typeof(PagpEtherchannelResult).Name;

        public void Handle(GenericServiceContainer serviceContainer, List<NtmPollerResultWrapper> results)
        {
            if (serviceContainer == null)
            {
                throw new ArgumentNullException(nameof(serviceContainer));
            }

            if (results == null)
            {
                throw new ArgumentNullException(nameof(results));
            }

            // These are filled in place by ParseResults, and both are handed to the accessor even
            // if they stay empty.
            var channels = new List<PagpEtherChannelEntry>();
            var configs = new List<PagpProtocolConfigEntry>();
            ParseResults(results, channels, configs);

            var storage = serviceContainer.GetService<StoreBase>();
            var dataAccessorFactory = new DirectDataAccessorsFactory();
            dataAccessorFactory.Initialize(storage);

            // One accessor serves both tables. Channels are written before configs, so if
            // StoreChannels throws, the configs are not stored.
            IPagpDataAccessor dataAccessor = dataAccessorFactory.GetDataAccessor<IPagpDataAccessor>();
            dataAccessor.StoreChannels(channels);
            dataAccessor.StoreConfigs(configs);
        }

        internal void ParseResults(List<NtmPollerResultWrapper> results, List<PagpEtherChannelEntry> channels, List<PagpProtocolConfigEntry> configs)
        {
            foreach (var result in results)
            {
                // Records are keyed by NodeId.Value, which would throw on a missing id, so such
                // results are dropped with a warning.
                if (!result.NodeId.HasValue)
                {
                    log.Warn("Polling result has no parent node id specified.");
                    continue;
                }

                if (!(result.Result is PagpEtherchannelResult))
                {
                    log.Warn("Polling result type does is not LACP polling result.");
                    continue;
                }

                var resultEntry = result.Result as PagpEtherchannelResult;
                // The two tables are checked independently, so a missing channel table does not
                // stop the config table from being collected. The node id is logged to show which
                // device lacked data.
                if (resultEntry.PagpEtherChannelTable == null || !resultEntry.PagpEtherChannelTable.Any())
                {
                    log.DebugFormat("No PagpEtherChannelTable polling result entries to store for nodeId = {0}", result.NodeId);
                }
                else
                {
                    // One PagpEtherChannelEntry per row, linking the port's IfIndex to its group
                    // interface. For example, node 12 with 4 rows adds 4 entries.
                    channels.AddRange(resultEntry.PagpEtherChannelTable.Select(entry => new PagpEtherChannelEntry(result.NodeId.Value, entry.IfIndex, entry.GroupIfIndex, entry.EthcOperationMode)));
                }

                if (resultEntry.PagpProtocolConfigTable == null || !resultEntry.PagpProtocolConfigTable.Any())
                {
                    log.DebugFormat("No PagpProtocolConfigTable polling result entries to store for nodeId = {0}", result.NodeId);
                }
                else
                {
                    // Each config row keeps the local operation mode and port state together with
                    // the partner's device id, name, interface and group interface.
                    configs.AddRange(resultEntry.PagpProtocolConfigTable.Select(entry => new PagpProtocolConfigEntry(result.NodeId.Value, entry.IfIndex, entry.OperationMode, entry.PortState, entry.PartnerDeviceId, entry.PartnerIfIndex, entry.PartnerGroupIfIndex, entry.PartnerDeviceName, entry.PartnerPortName)));
                }
            }
        }
    }
}
