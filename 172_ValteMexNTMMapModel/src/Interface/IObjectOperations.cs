/*
 * Declares adding batches of nodes and edges and deleting single ones; adding edges also takes a
 * DirectDataAccessorsFactory.
 */
using System.Collections.Generic;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.Data;

namespace ValteMex.NTM.MapModel.Interface
{
    public interface IObjectOperations
    {
        // CRUD operations.
        void AddNodes(IList<NodeData> node);
        void AddEdges(IList<EdgeData> edge, DirectDataAccessorsFactory factory);
        void DeleteNode(NodeData node);
        void DeleteEdge(EdgeData edge);

    }
}
