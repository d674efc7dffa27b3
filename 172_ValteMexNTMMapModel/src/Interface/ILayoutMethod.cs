/*
 * Contract for a named, titled layout operation on a drawing component, with three entry points:
 * the whole component, an explicit node list, or its selected nodes.
 */
using System.Collections.Generic;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.MapModel.Interface
{
    public interface ILayoutMethod
    {
        void PerformLayout(IDrawingComponent component, List<NodeData> nNodes);
        void PerformLayout(IDrawingComponent component);
        void PerformLayoutForSelectedNodes(IDrawingComponent component);
        string Name { get; set; }
        string Title { get; set; }
    }
}
