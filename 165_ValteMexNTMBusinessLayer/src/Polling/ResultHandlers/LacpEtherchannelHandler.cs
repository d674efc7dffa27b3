/*
 * Turns LACP polling results into rows for the two IEEE 802.3ad tables, the aggregator table and
 * the aggregation port table, and stores them. Handle rejects null arguments and lets ParseResults
 * fill two fresh lists. It then binds a direct data accessor factory to the container's StoreBase
 * and stores the aggregations first and the aggregation ports second. Both store calls are made
 * even when the lists end up empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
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
    internal class LacpEtherchannelHandler : IPollingResultsHandler
    {
        private static readonly Log log = new Log();

        public string Description
        {
            // Returns the simple name of the handled result type, "LacpEtherchannelResult".
            get { return typeof(LacpEtherchannelResult).Name; }
        }

        public void Handle(GenericServiceContainer serviceContainer, List<NtmPollerResultWrapper> results)
        {
            if (serviceContainer == null)
            {
                throw new ArgumentNullException("serviceContainer");
            }

            if (results == null)
            {
                throw new ArgumentNullException("results");
            }

            // These lists are created here and filled in place by ParseResults.
            var aggInfo = new List<Dot3adAggTableEntry>();
            var aggPortInfo = new List<Dot3adAggPortTableEntry>();

            ParseResults(results, aggInfo, aggPortInfo);

            // Storing results
            var store = serviceContainer.GetService<StoreBase>();

            var directDataAccessorsFactory = new DirectDataAccessorsFactory();
            directDataAccessorsFactory.Initialize(store);

            var dataAccessor = directDataAccessorsFactory.GetDataAccessor<ILacpDataAccessor>();

            dataAccessor.StoreAggregations(aggInfo);
            dataAccessor.StoreAggregationPorts(aggPortInfo);
        }

        /// <summary>
        /// Appends to the caller's lists rather than returning new ones, and skips results without
        /// a node id or of another type with a warning. The two tables are read independently, so a
        /// result whose aggregator table is null or empty can still contribute port rows. Each row
        /// is rebuilt with the result's node id placed in front of the polled fields.
        /// </summary>
        internal void ParseResults(List<NtmPollerResultWrapper> results, List<Dot3adAggTableEntry> aggInfo, List<Dot3adAggPortTableEntry> portsInfo)
        {
            foreach (var result in results)
            {
                if (!result.NodeId.HasValue)
                {
                    log.Warn("Polling result has no parent node id specified.");
                    continue;
                }

                if (!(result.Result is LacpEtherchannelResult))
                {
                    log.Warn("Polling result type does is not LACP polling result.");
                    continue;
                }

                var convertedResult = result.Result as LacpEtherchannelResult;
                #region "dot3adAggTable parsing"
                if (convertedResult.Dot3adAggTable == null || !convertedResult.Dot3adAggTable.Any())
                {
                    log.DebugFormat("No Dot3adAggTable polling result entries to store for nodeId = {0}", result.NodeId);
                }
                else
                {
                    // Copies the interface index, actor admin key, MAC address and partner system
                    // id of each entry, so a result with two aggregator entries adds two rows.
                    aggInfo.AddRange(convertedResult.Dot3adAggTable.Select(entry => new Dot3adAggTableEntry(result.NodeId.Value, entry.IfIndex, entry.ActorAdminKey, entry.MacAddress,entry.PartnerSystemID)));
                }
                #endregion
                #region "dot3adAggPortTable parsing"
                if (convertedResult.Dot3adAggPortTable == null || !convertedResult.Dot3adAggPortTable.Any())
                {
                    log.DebugFormat("No Dot3adAggPortTable polling result entries to store for nodeId = {0}", result.NodeId);
                }
                else
                {
                    // Port rows also keep the aggregate-or-individual flag, the selected
                    // aggregator id and both port status values.
                    portsInfo.AddRange(convertedResult.Dot3adAggPortTable.Select(entry => new Dot3adAggPortTableEntry(result.NodeId.Value, entry.IfIndex, entry.ActorAdminKey, entry.AggregateOrIndividual,entry.SelectedAggID, entry.PortStatus,entry.PartnerPortStatus)));
                }
                #endregion
            }
        }
    }
}
