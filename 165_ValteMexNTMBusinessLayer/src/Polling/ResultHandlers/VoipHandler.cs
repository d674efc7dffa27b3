/*
 * Marks nodes as VoIP phones based on polling results. Handle rejects null arguments and asks
 * GetNodeRoles for the node ids of wrapped results that carry a VoIPPollerResult. It then builds a
 * direct data accessor factory over the container's StoreBase and adds the VoIPPhone role,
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
using ValteMex.NTM.Pollers.Roles.VoIP;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.BusinessLayer.Polling.ResultHandlers
{
    internal class VoipHandler : IPollingResultsHandler
    {
        private static readonly Log log = new Log();

        public string Description
        {
            // Returns the simple name of the handled result type, "VoIPPollerResult".
            get { return typeof(VoIPPollerResult).Name; }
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
                // The factory is bound to the store before the node roles accessor is requested
                // from it.
                directDataAccessorsFactory.Initialize(store);

                var nodes = GetNodeRoles(results);
            
                var dataAccessor = directDataAccessorsFactory.GetDataAccessor<INodeRolesDataAccessor>();
            
                foreach (var node in nodes)
                {
                    dataAccessor.AddNodeRole(node, NodeRole.VoIPPhone, isPrimary: false, performValidation: true);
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

                if (!(result.Result is VoIPPollerResult))
                {
                    log.Warn("Polling result type does is not VoIP polling result.");
                    continue;
                }

                res.Add(result.NodeId.Value);
            }

            return res;
        }
    }
}
