/*
 * Extension methods that run a Nevron layout over shapes in a NevronComponent's document.
 * DrawLayout lays out the 2D shapes of the whole active layer, or only those whose name matches a
 * NodeData Id, and skips runs with fewer than two. DrawLayoutForSpecificNodes collects the
 * selection into a list and lays it out in a context bounded by the selection's bounding box. Each
 * path ends in a TryAcceptLayout overload, with ConfigureLayout tuning the layout by type and node
 * count before the run. Exceptions are caught and logged, and so are the node count and elapsed
 * time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using Microsoft.VisualBasic;
using Nevron.Diagram;
using Nevron.Diagram.Layout;
using Nevron.Dom;
using Nevron.GraphicsCore;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.Logging;

namespace ValteMex.NTM.Client.NevronLayout
{
    public static class NevronDrawLayout
    {
        private static readonly Log Log = new Log();

        public static bool DrawLayout<T>(this T layout, IDrawingComponent component, List<NodeData> lNode)
            where T : NLayout
        {
            // With one or zero requested nodes the filter is skipped and the whole active layer is
            // laid out, which itself returns false if the layer holds fewer than two 2D shapes.
            if (lNode.Count == 1 || lNode.Count == 0)
            {
                return DrawLayout(layout, component);
            }

            var nevronComponent = (NevronComponent)component;

            var res = nevronComponent.NDrawingView.Document.ActiveLayer.Children(Nevron.Diagram.Filters.NFilters.Shape2D);

            var resultNodes = res.OfType<NShape>().ToList();
            // A shape is kept when some NodeData's Id, turned to a string, equals the shape's
            // Name; e.g. a NodeData with Id 42 keeps a shape named "42". lNode is searched
            // linearly for every shape.
            resultNodes = resultNodes.Where(x =>
                    lNode.IndexOf(lNode.FirstOrDefault(t => t.Id.ToString() == x.Name)) >= 0)
                .ToList();
            var nodes = new NNodeList();
            nodes.AddRange(resultNodes.ToList());

            return TryAcceptLayout(layout, nodes, nevronComponent);
        }

        public static bool DrawLayout<T>(this T layout, IDrawingComponent component)
            where T : NLayout
        {
            var nevronComponent = (NevronComponent)component;

            var res = nevronComponent.NDrawingView.Document.ActiveLayer.Children(Nevron.Diagram.Filters.NFilters.Shape2D);

            // Fewer than two shapes leaves nothing to arrange, so false is returned without
            // running or logging.
            if (res.Count == 1 || res.Count == 0)
            {
                return false;
            }

            return TryAcceptLayout(layout, res, nevronComponent);
        }

        public static void DrawLayoutForSpecificNodes<T>(this T layout, IDrawingComponent component)
            where T : NLayout
        {
            var nevronComponent = (NevronComponent)component;
            var selectedItems = nevronComponent.NDrawingView.Selection.Nodes;

            var selectedNodes = selectedItems.Filter(Nevron.Diagram.Filters.NFilters.Shape2D).OfType<NShape>().ToArray();
            var selectedMapIcons = selectedItems.Filter(Nevron.Diagram.Filters.NFilters.Shape2D).OfType<NWinFormControlHostShape>().ToArray();
            // Ids of the selected 2D shapes, used below to keep only edges whose two ends are both
            // in the selection.
            var ourItemIDs = new HashSet<int>(selectedNodes.Select(it => it.Id));

            var res = new NNodeList();
            // Except drops icon hosts from the plain shape list before the icons are appended, so
            // a host that also passed the NShape filter is added once.
            res.AddRange(selectedNodes.Except(selectedMapIcons).ToArray());
            res.AddRange(selectedMapIcons);
            
            // An edge joins the layout only when it is connected at both ends and both ends are
            // selected; dangling or half-selected links are left in place.
            var selectedEdges = selectedItems.Filter(Nevron.Diagram.Filters.NFilters.Shape1D)
                .OfType<NShape>()
                .Where(it => it.FromShape != null && it.ToShape != null)
                .Where(it => ourItemIDs.Contains(it.FromShape.Id) && ourItemIDs.Contains(it.ToShape.Id))
                .ToArray();

            // For each map icon, the shape on the first plug of its default inward port is added
            // to the layout. Every icon must have such a port with at least one plug, and that
            // plug must be an NEndPlug, or this line throws.
            var edgeMapIcons = selectedMapIcons
                .Select(x => x.Ports.DefaultInwardPort.Plugs[0] as NEndPlug)
                .Select(x => x.Shape)
                .ToList();

            res.AddRange(selectedEdges);
            res.AddRange(edgeMapIcons);

            // A separate context restricted to the collected nodes. Its layout area is the union
            // of their current bounds, so the arrangement stays where the selection already sits.
            var layoutContextForSelectedShapes = new NDrawingLayoutContext(nevronComponent.NDrawingView.Document, res);
            var bounds = GetBounds(res);
            layoutContextForSelectedShapes.BodyContainerAdapter =
                new NevronCustomBodyContainerAdapter(nevronComponent.NDrawingView.Document, bounds);

            // Fewer than two collected items falls back to laying out the whole active layer, and
            // that call's boolean result is discarded.
            if (res.Count == 1 || res.Count == 0)
            {
                DrawLayout(layout, component);
                return;
            }

            // The count used for tuning covers only selected shapes that have at least one shape
            // attached to an inward port.
            ConfigureLayout(layout, selectedNodes.Count(n => n.GetShapesConnectedToInwardPorts().Count > 0));
            TryAcceptLayout(layout, res, layoutContextForSelectedShapes, component);
        }

        /// <summary>
        /// Try to apply the layout to the given nodes
        /// </summary>
        /// <typeparam name="T">Type of current layout</typeparam>
        /// <param name="layout">Layout instance</param>
        /// <param name="shape">List of nodes that are needed to be rearrenged</param>
        /// <param name="layoutContext">Layout context instance</param>
        /// <returns>Try catch result as a boolean value</returns>
        private static bool TryAcceptLayout<T>(this T layout, NNodeList shape, NevronComponent layoutContext)
            where T : NLayout
        {
            // Becomes false only when Layout throws; the resizing and logging below still run.
            bool rezult = true;
            Stopwatch time = new Stopwatch();

            if (layout is NRadialGraphLayout)
            {
                // For a radial layout where some rectangle has nothing on its inward ports, those
                // rectangles and hidden ones are dropped. Only attached, visible rectangles plus
                // all path shapes are laid out. If every rectangle is attached, the radial layout
                // takes the general path below.
                if (shape.OfType<NRectangleShape>().Any(n => n.GetShapesConnectedToInwardPorts().Count == 0))
                {
                    NNodeList res = new NNodeList();
                    var shapes = shape.OfType<NRectangleShape>()
                        .Where(n => n.GetShapesConnectedToInwardPorts().Count != 0 && n.Visible).ToList();
                    var links = shape.OfType<NPathShape>().ToList();
                    res.AddRange(shapes);
                    res.AddRange(links);
                    // Every kept rectangle has inward connections, so this count equals the number
                    // of kept rectangles.
                    ConfigureLayout(layout, shapes.Count(n => n.GetShapesConnectedToInwardPorts().Count > 0));
                    time.Start();
                    try
                    {
                        layout.Layout(res, layoutContext);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Error during applying layout", e);
                        rezult = false;
                    }
                    time.Stop();
                    // The view is resized from its own current size minus 30 in each dimension,
                    // and the document bounds are set to match from the origin. E.g. an 800 x 600
                    // view becomes 770 x 570 with document bounds 0,0,770,570, and each further
                    // call takes another 30 off.
                    var viewBounds = new Rectangle(0, 0,
                        layoutContext.NDrawingView.Width - 30, layoutContext.NDrawingView.Height - 30);
                    layoutContext.NDrawingView.Bounds = viewBounds;
                    layoutContext.NDrawingView.Document.Bounds =
                        new NRectangleF(0, 0, viewBounds.Width, viewBounds.Height);

                    // The logged node count covers all rectangles passed in, not only those laid
                    // out, and the edge count covers every link on the active layer.
                    int nodeCount = shape.OfType<NRectangleShape>().Count();
                    NNodeList edges = layoutContext.GetAllLinks() as NNodeList;

                    Log.WarnFormat("Layout has been applied. Layout name: {0}, Count of nodes: {1}, Count of edges: {2}, Operation time: {3}ms",
                                layout.Name, nodeCount, edges != null ? edges.Count : 0, time.ElapsedMilliseconds);
                    return rezult;
                }
            }

            // General path: every rectangle with inward connections counts as a node for tuning,
            // and the full list is laid out.
            ConfigureLayout(layout, shape.OfType<NRectangleShape>().Count(n => n.GetShapesConnectedToInwardPorts().Count > 0));
            time.Start();
            try
            {
                layout.Layout(shape, layoutContext);
            }
            catch (Exception e)
            {
                Log.Error("Error during applying layout", e);
                rezult = false;
            }
            time.Stop();
            var bounds = new Rectangle(0, 0,
                layoutContext.NDrawingView.Width - 30, layoutContext.NDrawingView.Height - 30);
            layoutContext.NDrawingView.Bounds = bounds;
            layoutContext.NDrawingView.Document.Bounds =
                new NRectangleF(0, 0, bounds.Width, bounds.Height);

            int count = shape.OfType<NRectangleShape>().Count();
            NNodeList allEdges = layoutContext.GetAllLinks() as NNodeList;

            Log.WarnFormat("Layout has been applied. Layout name: {0}, Count of nodes: {1}, Count of edges: {2}, Operation time: {3}ms",
                        layout.Name, count, allEdges != null ? allEdges.Count : 0, time.ElapsedMilliseconds);
            return rezult;
        }

        /// <summary>
        /// Invoke Layout method of provided layout and apply layout context
        /// </summary>
        /// <typeparam name="T">Generic type which is a type of layout</typeparam>
        /// <param name="layout">Layout instance</param>
        /// <param name="shape">All nodes</param>
        /// <param name="layoutContext">Layout context instance</param>
        private static void TryAcceptLayout<T>(this T layout, NNodeList shape, NLayoutContext layoutContext, IDrawingComponent component) where T : NLayout
        {
            // Unlike the other overload, this one neither resizes the view or document nor returns
            // a result. The logged edge count is everything in the list that is not a rectangle,
            // so any non-rectangle node is counted there too.
            try
            {
                var stopwatch = new Stopwatch();
                // Already set by ConfigureLayout when called from DrawLayoutForSpecificNodes;
                // repeated here for direct callers.
                layout.MultiThreaded = Environment.ProcessorCount > 1;
                stopwatch.Start();
                layout.Layout(shape, layoutContext);
                stopwatch.Stop();

                int count = shape.OfType<NRectangleShape>().Count();
                Log.WarnFormat("Layout has been applied. Layout name: {0}, Count of nodes: {1}, Count of edges: {2}, Operation time: {3}ms",
                            layout.Name, count, shape.Count - count, stopwatch.ElapsedMilliseconds);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Returns the union of all item bounds; e.g. shapes at (0,0,10,10) and (20,5,10,10) give
        /// (0,0,30,15). A null or empty list gives NRectangleF.Empty.
        /// </summary>
        public static NRectangleF GetBounds(NNodeList shapes)
        {
            if (shapes == null)
            {
                return NRectangleF.Empty;
            }

            int n = shapes.Count;

            if (n == 0)
            {
                return NRectangleF.Empty;
            }

            NRectangleF bounds = (shapes[0] as NShape).Bounds;

            for (int i = 1; i < n; i++)
            {
                // Every item must be an NShape; any other node casts to null and the Bounds access
                // below throws.
                NShape shape = shapes[i] as NShape;

                bounds = bounds.Union(shape.Bounds);
            }

            return bounds;
        }

        /// <summary>
        /// Enables multithreading on multi-core machines and passes the layout to the LayoutHelper
        /// routine for its type. Only symmetrical and radial tuning receive nodeCount, and a layout
        /// of any other type keeps its settings.
        /// </summary>
        private static void ConfigureLayout(NLayout layout, int nodeCount)
        {
            Log.TraceFormat("ConfigureLayout: called. Layout type: {0}; nodeCount: {1}", layout.GetType().Name, nodeCount);
            layout.MultiThreaded = Environment.ProcessorCount > 1;
            if (layout is NLayeredGraphLayout)
            {
                Log.Trace("ConfigureLayout: NLayeredGraphLayout");
                LayoutHelper.ConfigureLayeredGraphLayout(layout as NLayeredGraphLayout);
            }
            else if (layout is NOrthogonalGraphLayout)
            {
                Log.Trace("ConfigureLayout: NOrthogonalGraphLayout");
                LayoutHelper.ConfigureOrthogonalGraphLayout(layout as NOrthogonalGraphLayout);
            }
            else if (layout is NSymmetricalLayout)
            {
                Log.Trace("ConfigureLayout: NSymmetricalLayout");
                LayoutHelper.ConfigureSymmetricalLayout(layout as NSymmetricalLayout, nodeCount);
            }
            else if (layout is NRadialGraphLayout)
            {
                Log.Trace("ConfigureLayout: NRadialGraphLayout");
                LayoutHelper.ConfigureRadialGraphLayout(layout as NRadialGraphLayout, nodeCount);
            }
            
            Log.Trace("ConfigureLayout: Done");
        }
    }
}
