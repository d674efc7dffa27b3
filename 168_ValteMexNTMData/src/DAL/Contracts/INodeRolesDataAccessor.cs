/*
 * Data-access contract for the NodeRole values assigned to nodes, each with a primary flag. Roles
 * can be read per node, or for all nodes keyed by node id. They can be added, removed singly or in
 * bulk, and looked up in reverse to get node ids.
 */
using System;
using System.Collections.Generic;
using ValteMex.NTM.Common.Enums;


namespace ValteMex.NTM.Data.DAL.Contracts
{
    public interface INodeRolesDataAccessor
    {
        void RemoveNodeRoles();

        void RemoveNodeRoles(int nodeId);

        void RemoveNodeRole(int nodeId, NodeRole role);

        List<NodeRole> GetNodeRoles(int nodeID);
        IEnumerable<Tuple<NodeRole, bool>> GetNodeRolesWithPrimaryFlag(int nodeID);

        Dictionary<int, List<Tuple<NodeRole, bool>>> GetNodeRolesWithPrimaryFlag();

        void AddNodeRole(int nodeId, NodeRole role, bool isPrimary = false, bool performValidation = true);

        List<int> GetNodeIdsByRole(NodeRole nodeRole);
    }
}
