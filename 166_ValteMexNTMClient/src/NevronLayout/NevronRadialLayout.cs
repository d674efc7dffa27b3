/*
 * Plugs a Nevron radial graph layout into ILayoutMethod. Before arranging, it converts tagged
 * NStep2Connector links back to plain line shapes through the user control and returns the
 * resulting undo/redo edge pairs. The layout is either built with default settings or supplied by
 * the caller, and the same object is reused for every call. The selection variant falls back to a
 * full layout when no tagged link is selected.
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
    public class NevronRadialLayout : ILayoutMethod
    {
        private readonly NRadialGraphLayout layout;

        public NevronRadialLayout()
        {
            layout = GetLayout();
            Name = "NevronRadialLayout";
            Title = "Radial";
        }

        /// <summary>
        /// The supplied layout is stored as given; its settings, including multithreading, are left
        /// to the caller.
        /// </summary>
        public NevronRadialLayout(NRadialGraphLayout layout)
        {
            this.layout = layout;
            Name = "NevronRadialLayout";
            Title = "Radial";
        }

        /// <summary>
        /// Lays out only the given nodes, with no connector conversion and nothing returned for
        /// undo.
        /// </summary>
        public void PerformLayout(IDrawingComponent component, List<NodeData> nNodes)
        {
            NevronDrawLayout.DrawLayout(layout, component, nNodes);
        }

        public List<Tuple<UndoRedoEdge, UndoRedoEdge>> PerformLayout(IDrawingComponent component)
        {
            // Only tagged step connectors are picked; plain lines and untagged links are left as
            // they are.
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
            // Tag is filtered before the count, so a selection holding only untagged links falls
            // back to the full layout.
            var selectedLinks = ((NNodeList)component.GetSelectedLinks()).OfType<NPathShape>().Where(x => x.Tag != null).ToArray();
            if (selectedLinks.Count() != 0)
            {
                // Only the step connectors among the selected tagged links are converted; other
                // path shapes still count toward the non-empty check.
                var pairTuples =
                    ((NevronComponent) component).UserControlNevron.ChangeTypeConnections<NLineShape>(
                        selectedLinks.OfType<NStep2Connector>(), true);
                NevronDrawLayout.DrawLayoutForSpecificNodes(layout, component);
                return pairTuples;
            }
            else
            {
                return PerformLayout(component);
            }
        }

        public string Name { get; set; }
        public string Title { get; set; }

        private NRadialGraphLayout GetLayout()
        {
            // The same flag is applied to the graph layout and to its region layout, so both run
            // single-threaded on a one-processor machine.
            var isMultiThread = Environment.ProcessorCount > 1;
            var layout = new NRadialGraphLayout
            {
                MultiThreaded = isMultiThread,
                RegionLayout =
                {
                    MultiThreaded = isMultiThread
                }
            };

            return layout;
        }
    }
}
