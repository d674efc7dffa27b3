/*
 * Collects the IP address and subnet data found in IP address polling results and saves it in one
 * batch. Handle rejects null arguments, gets the StoreBase from the container and binds a direct
 * data accessor factory to it. It then passes the list from GetNodeIpAddresses to the IP addresses
 * accessor in a single StoreIPAddresses call, made even when that list is empty.
 * GetNodeIpAddresses logs and skips results with no node id, results of another type, and results
 * whose SubnetsAndIndexes is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.ResultsProcessing;
using ValteMex.NTM.Pollers.Topology.Results;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.BusinessLayer.Polling.ResultHandlers
{
    internal class IPAddressesHandler : IPollingResultsHandler
    {
        private static readonly Log log = new Log();

        public string Description
        {
            // Returns the simple name of the handled result type, "NtmIPAddressesResults".
            get { return typeof(NtmIPAddressesResults).Name; }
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

            var addresses = GetNodeIpAddresses(results);
            var dataAccessor = directDataAccessorsFactory.GetDataAccessor<IIpAddressesDataAccessor>();

            dataAccessor.StoreIPAddresses(addresses);

        }

        /// <summary>
        /// Flattens the results: each SubnetsAndIndexes entry becomes one NodeIPAddress carrying
        /// the result's node id, the entry key, the two items of the entry's tuple value and a
        /// freshly generated Guid. For example, two results with three and two entries yield five
        /// addresses.
        /// </summary>
        internal List<NodeIPAddress> GetNodeIpAddresses(List<NtmPollerResultWrapper> results)
        {
            var res = new List<NodeIPAddress>();

            foreach (var result in results)
            {
                if (!result.NodeId.HasValue)
                {
                    log.Warn("Polling result has no parent node id specified.");
                    continue;
                }

                if (!(result.Result is NtmIPAddressesResults))
                {
                    log.Warn("Polling result type does is not IP address polling result.");
                    continue;
                }

                // The type check above ensures this cast does not produce null.
                var convertedResult = result.Result as NtmIPAddressesResults;
                if (convertedResult.SubnetsAndIndexes == null || !convertedResult.SubnetsAndIndexes.Any())
                {
                    log.Debug("No polling result entries to store.");
                    continue;
                }

                foreach (var subnetInfo in convertedResult.SubnetsAndIndexes)
                {
                    if (subnetInfo.Value == null)
                    {
                        //edge case of no IF-MIB information to associate. we want to store the subnet info anyway. 
                        res.Add(new NodeIPAddress(result.NodeId.Value, subnetInfo.Key, null, null, Guid.NewGuid()));
                    }
                    else
                    {
                            res.Add(new NodeIPAddress(result.NodeId.Value, subnetInfo.Key, subnetInfo.Value.Item1, subnetInfo.Value.Item2, Guid.NewGuid()));
                    }
                }
            }

            return res;
        }


    }
}
