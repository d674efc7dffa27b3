/*
 * Converts Layer 3 polling results into Layer3Entry records and writes them through the ARP cache
 * accessor. Handle checks its arguments and initializes a data accessor factory with the
 * container's storage. It then collects records with ParseResults and stores them in a single
 * StoreConnections call. Wrappers without a node id, of another type, or with no entries are
 * logged and skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.ResultsProcessing;
using ValteMex.Topology.Pollers.Results;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.BusinessLayer.Polling.ResultHandlers
{
    internal class ArpHandler : IPollingResultsHandler
    {
        private static readonly Log log = new Log();

        public string Description => typeof(Layer3TopologyResults).Name;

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

            var storage = serviceContainer.GetService<StoreBase>();
            var dataAccessorFactory = new DirectDataAccessorsFactory();
            dataAccessorFactory.Initialize(storage);

            var layer3Entries = ParseResults(results);

            // This is called even when ParseResults returned an empty list, for example when every
            // wrapper was skipped.
            dataAccessorFactory.GetDataAccessor<IArpCacheDataAccessor>().StoreConnections(layer3Entries);
        }

        internal List<Layer3Entry> ParseResults(List<NtmPollerResultWrapper> results)
        {
            var layer3Entries = new List<Layer3Entry>();

            foreach (var result in results)
            {
                // Each entry needs NodeId.Value, so a result without it is dropped rather than
                // failing the batch.
                if (!result.NodeId.HasValue)
                {
                    log.Warn("Polling result has no parent node id specified.");
                    continue;
                }

                if (!(result.Result is Layer3TopologyResults))
                {
                    log.Warn("Polling result type does is not L3 polling result.");
                    continue;
                }

                var resultEntry = result.Result as Layer3TopologyResults;
                // A node with null or empty Layer3Entries is not an error; it is logged at debug
                // level and contributes nothing.
                if (resultEntry.Layer3Entries == null || !resultEntry.Layer3Entries.Any())
                {
                    log.Debug("No L3 polling result entries to store.");
                    continue;
                }

                // One Layer3Entry per row, tagged with the node id. For example, node 5 with 10
                // rows adds 10 entries.
                layer3Entries.AddRange(resultEntry.Layer3Entries.Select(entry => new Layer3Entry(result.NodeId.Value, entry.IfIndex, entry.IpAddress, entry.MacAddress, entry.Type)));
            }

            return layer3Entries;
        }
    }
}
