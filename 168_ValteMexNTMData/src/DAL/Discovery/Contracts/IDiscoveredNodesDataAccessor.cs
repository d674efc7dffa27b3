using System.Collections.Generic;
using System.Net;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.Data.DAL.Discovery.Contracts
{
    /// <summary>
    /// Working store of discovered nodes.
    /// </summary>
    public interface IDiscoveredNodesDataAccessor
    {
        /// <summary>
        ///     Stores the given <paramref name="nodes" />.
        /// </summary>
        void StoreDiscoveredNodes(List<DiscoveredNodeEntry> nodes);

        /// <summary>
        ///     Retrieves all stored nodes.
        /// </summary>
        /// <returns>A list of all <see cref="DiscoveredNodeEntry" />s</returns>
        List<DiscoveredNodeEntry> GetAllNodes();

        /// <summary>
        ///     Retrieves node with the given <paramref name="id" />.
        /// </summary>
        DiscoveredNodeEntry GetNodeById(int id);

        /// <summary>
        ///     Deletes all discovered nodes.
        /// </summary>
        void DeleteAllDiscoveredNodes();

        /// <summary>
        ///     Removes node with the given node id.
        /// </summary>
        void RemoveNodeById(int nodeId);

        /// <summary>
        ///     Retrieves the node id which matches the given <paramref name="ip" />.
        /// </summary>
        /// <returns>Node ID</returns>
        int? GetNodeIdByIPAddress(IPAddress ip);

        /// <summary>
        /// Writes the given properties onto one node; params lets zero or more be passed.
        /// </summary>
        void StoreNodeProperty(int nodeId, params SqlProperty[] nodeProperties);

        /// <summary>
        /// The join-and-where text is passed as raw SQL and must refer to the main table by the
        /// given alias.
        /// </summary>
        List<DiscoveredNodeEntry> GetNodesByIdUsingJoinClause(string mainTblAlis, string joinAndWhereClause);
        
    }
}
