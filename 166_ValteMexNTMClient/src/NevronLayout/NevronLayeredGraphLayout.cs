/*
 * Adapts a Nevron layered graph layout to the ILayoutMethod interface. The parameterless
 * constructor builds a top-to-bottom, orthogonally routed layout with 40-unit spacing. The other
 * constructor swaps in a caller-supplied layout and keeps the same Name and Title. Before each
 * layout, tagged line links go to ChangeTypeConnections with NStep2Connector as the type argument.
 * The pairs of undo/redo edges it returns are handed back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nevron.Diagram;
using Nevron.Diagram.Layout;
using Nevron.Dom;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;

namespace ValteMex.NTM.Client.NevronLayout
{
    public class NevronLayeredGraphLayout : ILayoutMethod
    {
        readonly NLayeredGraphLayout layout;

        public NevronLayeredGraphLayout()
        {
            layout = GetLayout();
            Name = "NevronLayeredGraphLayout";
            Title = "Layered Graph";
        }

        /// <summary>
        /// this() runs first and builds the default layout, which this assignment then replaces.
        /// </summary>
        public NevronLayeredGraphLayout(NLayeredGraphLayout layout) : this()
        {
            this.layout = layout;
        }

        /// <summary>
        /// The boolean result of DrawLayout is dropped, so callers cannot tell a skipped or failed
        /// run.
        /// </summary>
        public void PerformLayout(IDrawingComponent component, List<NodeData> nNodes)
        {
            layout.DrawLayout(component, nNodes);
        }

        public List<Tuple<UndoRedoEdge, UndoRedoEdge>> PerformLayout(IDrawingComponent component)
        {
            // Only NLineShape links with a non-null Tag are converted; the flag here is false,
            // while the selection path passes true.
            var selectedLinks = ((NNodeList)component.GetAllLinks()).OfType<NLineShape>().Where(x => x.Tag != null).ToArray();
            var connections = ((NevronComponent)component).UserControlNevron.ChangeTypeConnections<NStep2Connector>(
                selectedLinks, false);
            layout.DrawLayout(component);
            return connections;
        }

        public List<Tuple<UndoRedoEdge, UndoRedoEdge>> PerformLayoutForSelectedNodes(IDrawingComponent component)
        {
            var selectedItems = ((NNodeList)component.GetSelectedLinks()).OfType<NPathShape>().ToArray();
            var lines = selectedItems.OfType<NLineShape>().Where(x => x.Tag != null);

            // The count covers every selected path shape, tagged or not. With none selected, the
            // whole drawing is laid out and connections are converted from all links.
            if (selectedItems.Count() != 0)
            {
                var connections = ((NevronComponent)component).UserControlNevron.ChangeTypeConnections<NStep2Connector>(
                    lines, true);
                layout.DrawLayoutForSpecificNodes(component);
                return connections;
            }
            return PerformLayout(component);
        }

        public string Name { get; set; }

        public string Title { get; set; }

        private NLayeredGraphLayout GetLayout()
        {
            var layout = new NLayeredGraphLayout();

            layout.Direction = LayoutDirection.TopToBottom;
            layout.EdgeRouting = LayeredLayoutEdgeRouting.Orthogonal;
            layout.NodeRank = LayeredLayoutNodeRank.Optimal;
            layout.PlugSpacing.Mode = PlugSpacingMode.Proportional;
            layout.PlugSpacing.Offset = 0;
            layout.LayerAlignment = RelativeAlignment.Center;
            layout.NodeAlignment = RelativeAlignment.Center;
            layout.SelfLoopSpacingFactor = 0.25f;
            layout.VertexSpacing = 40f;
            layout.LayerSpacing = 40f;
            layout.StraightenLines = false;
            layout.UseSingleBus = false;
            layout.Compact = true;
            // ConfigureLayout sets this again before each run.
            layout.MultiThreaded = Environment.ProcessorCount > 1;

            return layout;
        }
    }
}
