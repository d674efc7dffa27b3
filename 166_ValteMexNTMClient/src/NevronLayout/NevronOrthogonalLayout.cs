/*
 * Plugs a Nevron orthogonal graph layout into ILayoutMethod. Before arranging the whole diagram or
 * a selection, it converts tagged line shapes to NStep2Connector through the user control, then
 * passes the stored layout to NevronDrawLayout. The undo/redo edge pairs that the conversion
 * returns are handed back to the caller. The layout object is configured once per instance and
 * reused on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nevron.Diagram;
using Nevron.Diagram.Layout;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;
using Nevron.Dom;

namespace ValteMex.NTM.Client.NevronLayout
{
    public class NevronOrthogonalLayout : ILayoutMethod
    {
        private readonly NOrthogonalGraphLayout layout;

        public NevronOrthogonalLayout()
        {
            layout = GetLayout();
            Name = "NevronOrthogonalLayout";
            Title = "Orthogonal";
        }

        /// <summary>
        /// Lays out only the given nodes; no link conversion is done, and nothing is returned for
        /// undo.
        /// </summary>
        public void PerformLayout(IDrawingComponent component, List<NodeData> nNodes)
        {
            NevronDrawLayout.DrawLayout(layout, component, nNodes);
        }

        public List<Tuple<UndoRedoEdge, UndoRedoEdge>> PerformLayout(IDrawingComponent component)
        {
            // Only NLineShape links with a non-null Tag are picked; untagged lines are not
            // converted.
            var links =
                ((NNodeList)component.GetAllLinks())
                    .OfType<NLineShape>()
                    .Where(x => x.Tag != null)
                    .ToArray();
            // The conversion runs before DrawLayout, and its result is returned once the layout is
            // done.
            var pairTuples = ((NevronComponent) component).UserControlNevron.ChangeTypeConnections<NStep2Connector>(links, false);

            NevronDrawLayout.DrawLayout(layout, component);

            return pairTuples;
        }

        public List<Tuple<UndoRedoEdge, UndoRedoEdge>> PerformLayoutForSelectedNodes(IDrawingComponent component)
        {
            // Selected path shapes are counted here without checking Tag, but only tagged
            // NLineShapes among them are converted.
            var selectedLinks = ((NNodeList)component.GetSelectedLinks()).OfType<NPathShape>().ToArray();
            if (selectedLinks.Count() != 0)
            {
                var pairTuples = ((NevronComponent) component).UserControlNevron.ChangeTypeConnections<NStep2Connector>(
                    selectedLinks.OfType<NLineShape>().Where(x => x.Tag != null), true);
                NevronDrawLayout.DrawLayoutForSpecificNodes(layout, component);
                return pairTuples;
            }
            else
            {
                // With no selected links, the whole diagram is laid out and every tagged line is
                // converted.
                return PerformLayout(component);
            }
        }

        public string Name { get; set; }
        public string Title { get; set; }

        private NOrthogonalGraphLayout GetLayout()
        {
            // Plugs are spaced automatically around the centre with no offset; the graph is
            // compacted with a cell spacing of 10.
            var layout = new NOrthogonalGraphLayout
            {
                PlugSpacing =
                {
                    Mode = PlugSpacingMode.AutomaticCentered,
                    Offset = 0
                },
                Compact = true,
                CellSpacing = 10
            };

            // Multithreading is enabled only when the machine reports more than one processor.
            layout.MultiThreaded = Environment.ProcessorCount > 1;

            return layout;
        }
    }
}
