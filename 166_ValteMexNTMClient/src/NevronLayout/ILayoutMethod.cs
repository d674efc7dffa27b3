/*
 * Contract for a named, titled layout algorithm on a drawing component. One overload lays out a
 * given node list and returns nothing. The other two lay out the component or only its selected
 * nodes, and each returns pairs of UndoRedoEdge values.
 */
using System;
using System.Collections.Generic;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;

namespace ValteMex.NTM.Client.NevronLayout
{
    public interface ILayoutMethod
    {
        void PerformLayout(IDrawingComponent component, List<NodeData> nNodes);
        List<Tuple<UndoRedoEdge, UndoRedoEdge>> PerformLayout(IDrawingComponent component);
        List<Tuple<UndoRedoEdge, UndoRedoEdge>> PerformLayoutForSelectedNodes(IDrawingComponent component);

        string Name { get; set; }
        string Title { get; set; }
    }
}
