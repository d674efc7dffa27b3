/*
 * Plugs a Nevron symmetrical layout into ILayoutMethod, in the same way as the radial adapter.
 * Tagged NStep2Connector links are turned back into plain line shapes before DrawLayout runs, and
 * the undo/redo edge pairs from that conversion are returned. A stored layout, either default or
 * caller-supplied, is reused for every call. The selection variant lays out the whole diagram when
 * no tagged link is selected.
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
    public class NevronSymmetricalLayout : ILayoutMethod
    {
        private readonly NSymmetricalLayout layout;

        public NevronSymmetricalLayout()
        {
            // Multithreading is on only when more than one processor is reported.
            layout = new NSymmetricalLayout
            {
                MultiThreaded = Environment.ProcessorCount > 1
            };
            Name = "NevronSymmetricalLayout";
            Title = "Symmetrical";
        }

        /// <summary>
        /// The caller's layout is stored unchanged, with no multithreading setting applied.
        /// </summary>
        public NevronSymmetricalLayout(NSymmetricalLayout layout)
        {
            this.layout = layout;
            Name = "NevronSymmetricalLayout";
            Title = "Symmetrical";
        }

        public void PerformLayout(IDrawingComponent component, List<NodeData> nNodes)
        {
            NevronDrawLayout.DrawLayout(layout, component, nNodes);
        }

        public List<Tuple<UndoRedoEdge, UndoRedoEdge>> PerformLayout(IDrawingComponent component)
        {
            // Only tagged step connectors are collected for conversion to line shapes.
            var links =
                ((NNodeList)component.GetAllLinks())
                    .OfType<NStep2Connector>()
                    .Where(x => x.Tag != null)
                    .ToArray();

            var pairTuples = ((NevronComponent) component).UserControlNevron.ChangeTypeConnections<NLineShape>(links, false);

            NevronDrawLayout.DrawLayout(layout, component);

            return pairTuples;
        }

        public List<Tuple<UndoRedoEdge, UndoRedoEdge>> PerformLayoutForSelectedNodes(IDrawingComponent component)
        {
            // Untagged selected links are dropped before the emptiness check.
            var selectedLinks = ((NNodeList)component.GetSelectedLinks()).OfType<NPathShape>().Where(x => x.Tag != null).ToArray();

            if (selectedLinks.Count() != 0)
            {
                var pairTuples =
                    ((NevronComponent) component).UserControlNevron.ChangeTypeConnections<NLineShape>(
                        selectedLinks.OfType<NStep2Connector>(), true);
                // Only the step connectors among the selection are converted, and this runs before
                // the layout of the selected nodes.
                NevronDrawLayout.DrawLayoutForSpecificNodes(layout, component);
                return pairTuples;
            }
            else
            {
                // With no tagged selected links, the full layout runs and converts all tagged step
                // connectors.
                return PerformLayout(component);
            }
        }

        public string Name { get; set; }
        public string Title { get; set; }
    }
}
