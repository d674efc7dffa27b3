/*
 * Marks nodes as firewalls based on polling results. Handle rejects null arguments and asks
 * GetNodeRoles for the node ids of wrapped results that carry a FirewallPollerResult. It then
 * builds a direct data accessor factory over the container's StoreBase and adds the Firewall role,
 * non-primary and with validation, once for each collected id. Results without a node id or of
 * another type are logged as warnings and skipped, so an empty or fully filtered list makes no
 * role calls.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.ResultsProcessing;
using ValteMex.NTM.Pollers.Roles.Firewall;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.BusinessLayer.Polling.ResultHandlers
{
    internal class FirewallHandler : IPollingResultsHandler
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Returns the simple name of the result type this handler deals with,
        /// "FirewallPollerResult".
        /// </summary>
        public string Description
        {
            get { return typeof(FirewallPollerResult).Name; }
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
                // The factory is bound to the store before any accessor is requested from it.
                directDataAccessorsFactory.Initialize(store);

                var nodes = GetNodeRoles(results);
            
                var dataAccessor = directDataAccessorsFactory.GetDataAccessor<INodeRolesDataAccessor>();
            
                foreach (var node in nodes)
                {
                    dataAccessor.AddNodeRole(node, NodeRole.Firewall, isPrimary: false, performValidation: true);
                }
        }

        /// <summary>
        /// Ids are returned in input order and are not deduplicated, so a node that appears in two
        /// results gets two AddNodeRole calls.
        /// </summary>
        internal List<int> GetNodeRoles(List<NtmPollerResultWrapper> results)
        {
            var res = new List<int>();

            foreach (var result in results)
            {
                if (!result.NodeId.HasValue)
                {
                    log.Warn("Polling result has no parent node id specified.");
                    continue;
                }

                if (!(result.Result is FirewallPollerResult))
                {
                    log.Warn("Polling result type does is not firewall result.");
                    continue;
                }

                res.Add(result.NodeId.Value);
            }

            return res;
        }
    }
}
