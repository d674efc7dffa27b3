using System;
using System.Collections.Generic;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.Data.DAL.Discovery.Contracts
{
    /// <summary>
    /// Holds node field values apart from the working node store.
    /// </summary>
    public interface IDiscoveredNodesOriginalDataAccessor
    {
        /// <summary>
        ///     Stores the given <paramref name="fields" /> of the node with the given <paramref name="nodeId" />.
        /// </summary>
        void StoreNodeData(int nodeId, List<Tuple<string, Type, object>> fields);

        /// <summary>
        ///     Gets discovered node data by the given node <paramref name="id" />
        /// </summary>
        /// <returns>The <see cref="DiscoveredNodeEntry" /> with the given <paramref name="id" /></returns>
        DiscoveredNodeEntry GetNodeDataById(int id);

        /// <summary>
        ///     Clears the discovered node data.
        /// </summary>
        void ClearData();

        /// <summary>
        ///     Removes node with given node id.
        /// </summary>
        void RemoveNodeDataById(int nodeId);

        /// <summary>
        ///     Retrieves all stored nodes.
        /// </summary>
        /// <returns>A list of all <see cref="DiscoveredNodeEntry" />s</returns>
        List<DiscoveredNodeEntry> GetAllNodes();
    }
}
