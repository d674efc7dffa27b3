/*
 * Stores the routing data found in router polling results, one node at a time. GetRouterEntries
 * turns each NtmRouterPollerResult that has a node id into a RouterEntry holding the node id, its
 * subnets and its routing data, and logs and skips other results. Handle rejects null arguments,
 * binds a direct data accessor factory to the container's StoreBase and makes one StoreRoutingData
 * call per entry, passing only the node id and routing data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.ResultsProcessing;
using ValteMex.NTM.Pollers.Roles.Router;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.BusinessLayer.Polling.ResultHandlers
{
    internal class RouterHandler : IPollingResultsHandler
    {
        private static readonly Log log = new Log();

        public string Description
        {
            // Returns the simple name of the handled result type, "NtmRouterPollerResult".
            get { return typeof(NtmRouterPollerResult).Name; }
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

            // Storing results
            var store = serviceContainer.GetService<StoreBase>();

            var directDataAccessorsFactory = new DirectDataAccessorsFactory();
            directDataAccessorsFactory.Initialize(store);

            // The projection keeps only NodeId and RoutingData; a node that appears in two results
            // is stored twice, in input order.
            var nodeRoutingTables = GetRouterEntries(results)
                .Select(gr => new {gr.NodeId, gr.RoutingData})
                .ToList();
            var dataAccessor = directDataAccessorsFactory.GetDataAccessor<IRoutingDataAccessor>();

            foreach (var nodeRoutingTable in nodeRoutingTables)
            {
                dataAccessor.StoreRoutingData(nodeRoutingTable.NodeId, nodeRoutingTable.RoutingData);
            }
        }

            /// <summary>
            /// Returns entries in input order; an empty input, or one with no matching results,
            /// gives an empty list and so no store calls.
            /// </summary>
            internal List<RouterEntry> GetRouterEntries(List<NtmPollerResultWrapper> results)
            {
                var res = new List<RouterEntry>();

                foreach (var result in results)
                {
                    if (!result.NodeId.HasValue)
                    {
                        log.Warn("Polling result has no parent node id specified.");
                        continue;
                    }

                    if (!(result.Result is NtmRouterPollerResult))
                    {
                        log.Warn("Polling result type does is not router polling result.");
                        continue;
                    }

                    // The type check above ensures this cast does not produce null.
                    var convertedResult = result.Result as NtmRouterPollerResult;

                    res.Add(new RouterEntry(result.NodeId.Value, convertedResult.Subnets, convertedResult.RoutingData));
                }

                return res;
            }

        }
    }
