/*
 * Arranges the shapes of a network map with one of four automatic layouts and keeps the map
 * consistent afterwards. Each Configure method only tunes a layout object: spacing, compaction
 * read from configuration, and, for the symmetrical and radial layouts, values scaled by the node
 * count. AcceptLayoutForSelectedNodes drives a run. It finds the layout by name, sets the
 * selection, suspends document updates, history and shape events, lays out the nodes, then
 * reattaches edges to their ports and repositions labels and end points. It restores the selection
 * and resumes everything, and returns an undo command holding the old and new node locations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using Nevron.Diagram.Layout;
using Nevron.Diagram.WinForm;
using Nevron.Dom;
using Nevron.GraphicsCore;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.NevronLayout;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.Net.ApplicationImprovementProgramLibrary;

namespace ValteMex.NTM.Client.Helpers
{
    public static class LayoutHelper
    {
        /// <summary>
        /// Looked up by Name in AcceptLayoutForSelectedNodes, so the first entry whose Name matches
        /// is the one used.
        /// </summary>
        public static readonly List<NevronLayout.ILayoutMethod> SupportedLayouts = new List<NevronLayout.ILayoutMethod>
        {
            new NevronRadialLayout(),
            new NevronSymmetricalLayout(),
            new NevronOrthogonalLayout(),
            new NevronLayeredGraphLayout()
        };

        public static void ConfigureLayeredGraphLayout(NLayeredGraphLayout layout)
        {
            // Compaction comes from the "MapCompactMode" setting, parsed with bool.Parse, with
            // true passed as the fallback.
            layout.Compact = ConfigReader.ReadConfiguration("MapCompactMode", bool.Parse, true);

            layout.LayerSpacing = 100f;
            layout.EdgeRouting = default(LayeredLayoutEdgeRouting);
            layout.LayerAlignment = default(RelativeAlignment);
            layout.NodeAlignment = default(RelativeAlignment);
            layout.VertexSpacing = 40f;
            layout.SelfLoopSpacingFactor = 0f;
            var plugSpacing = new NPlugSpacing
            {
                Mode = default(PlugSpacingMode)
            };

            layout.PlugSpacing = plugSpacing;
        }

        public static void ConfigureOrthogonalGraphLayout(NOrthogonalGraphLayout layout)
        {
            layout.CellSpacing = 40f;

            layout.Compact = ConfigReader.ReadConfiguration("MapCompactMode", bool.Parse, true);

            layout.GridCellSizeMode = default(GridCellSizeMode);

            var plugSpacing = new NPlugSpacing
            {
                Mode = default(PlugSpacingMode)
            };

            layout.PlugSpacing = plugSpacing;
        }

        public static void ConfigureSymmetricalLayout(NSymmetricalLayout layout, int nodeCount)
        {
            layout.DesiredDistanceForce.DesiredDistance = 200f;
            layout.DesiredDistanceForce.AttractionCoefficient = 10f;
            layout.DesiredDistanceForce.RepulsionCoefficient = 10f;

            int newMaxTimeFactor;
            int newIterationsAdjustment;
            
            // Run length is read from the layout configuration file each time this is called, not
            // cached.
            var layoutConfigurator = new Configurator(ConfigsLocationHolder.LayoutConfigFilePath);
            var shouldUseCustomLayoutTimeAndIterations = bool.TryParse(
                layoutConfigurator.GetAttribute("SymmetricalLayout_UseCustomTimeAndIterations"), out var customTimeAndIterationsAreChecked)
                                     && customTimeAndIterationsAreChecked;

            // Custom mode uses the stored values as they are. A value that fails to parse leaves
            // its variable at 0, which the clamps below then raise to the defaults.
            if (shouldUseCustomLayoutTimeAndIterations)
            {
                var customMaxTime = layoutConfigurator.GetAttribute("SymmetricalLayout_CustomMaxTime");
                var customMaxIterations = layoutConfigurator.GetAttribute("SymmetricalLayout_CustomMaxIterations");
            
                int.TryParse(customMaxTime, out newMaxTimeFactor);
                int.TryParse(customMaxIterations, out newIterationsAdjustment);
            }
            else
            {
                var timeFactor = !int.TryParse(layoutConfigurator.GetAttribute("SymmetricalLayout_TimeFactor"), out var maxTimeFactorSetting)
                    ? LayoutSettings.DefaultTimeFactor
                    : maxTimeFactorSetting;
            
                var baseTime = !int.TryParse(layoutConfigurator.GetAttribute("SymmetricalLayout_BaseTime"), out var baseTimeSetting)
                    ? LayoutSettings.DefaultBaseTime
                    : baseTimeSetting;
            
                // Time grows linearly with node count: with a time factor of 2 and a base time of
                // 10, 50 nodes give 50*2+10 = 110.
                newMaxTimeFactor = nodeCount * timeFactor + baseTime;

                var adjustment = !int.TryParse(layoutConfigurator.GetAttribute("SymmetricalLayout_IterationAdjustment"), out var maxIterationAdjustment)
                    ? LayoutSettings.DefaultIterationAdjustment
                    : maxIterationAdjustment;

                // Iterations get one per node plus a fixed adjustment, so 50 nodes with an
                // adjustment of 20 give 70.
                newIterationsAdjustment = nodeCount + adjustment;
            }
            
            // Both results are clamped from below, so MaxTime and MaxIterations are never less
            // than LayoutSettings.DefaultMaxTime and DefaultMaxIterations.
            layout.MaxTime = newMaxTimeFactor < LayoutSettings.DefaultMaxTime ? LayoutSettings.DefaultMaxTime : newMaxTimeFactor; 
            layout.MaxIterations = newIterationsAdjustment < LayoutSettings.DefaultMaxIterations ? LayoutSettings.DefaultMaxIterations : newIterationsAdjustment;
        }

        public static void ConfigureRadialGraphLayout(NRadialGraphLayout layout, int nodesCount)
        {
            // Ring size is set explicitly here instead of letting the layout size rings
            // automatically.
            layout.AutoSizeRings = false;
            if (nodesCount <= 15)
            {
                layout.RingRadius = 250f;
                return;
            }

            // The integer product nodesCount*10 is divided by log10 of the count, so 100 nodes
            // give 250 + 1000/2 = 750. Counts of 15 or less return early with a fixed 250, which
            // also keeps the logarithm away from 0 at one node.
            layout.RingRadius = 250f + nodesCount * 10 / (float)Math.Log(nodesCount, 10.0);
        }

        public static void FixEdgesAfterLayout(IEnumerable<NPathShape> displayedEdges)
        {
            // Reconnects each edge's plugs to the ports recorded in its EdgeShapeTag. Edges with
            // no such tag, or with either port missing, are left as the layout placed them.
            foreach (var edge in displayedEdges)
            {
                var tag = edge.Tag as EdgeShapeTag;
                if (tag != null && tag.BeginPort != null && tag.EndPort != null)
                {
                    edge.StartPlug.Connect(tag.BeginPort);
                    edge.EndPlug.Connect(tag.EndPort);
                }
            }
        }

        public static LayoutCommand AcceptLayoutForSelectedNodes(string layoutName, UserControlNevron userControlNevron)
        {
            // These BeginInit calls are paired with the EndInit calls near the end of the method,
            // which batch all the shape moves made in between.
            userControlNevron.NDrawDocument.BeginInit();
            userControlNevron.nDrawingView.BeginInit();

            var layout = SupportedLayouts.FirstOrDefault(l => l.Name == layoutName);

            if (layout == null)
            {
                throw new ArgumentException("Layout with specified name is not supported.");
            }

            var view = userControlNevron.nDrawingView;

            // Text shapes are removed from the selection so only the other nodes take part in the
            // layout. They are reselected at the end.
            var savedSelection = new NNodeList(view.Selection.Nodes.OfType<NTextShape>().ToArray());
            view.Selection.Deselect(savedSelection);

            var selectedNodes = view.Selection.Nodes;

            var selectedRectangleShapes = selectedNodes.Filter(NFilters.Shape2D)
                .OfType<NRectangleShape>().ToList();

            userControlNevron.SelectEdgesConnectedToSpecificNodes(selectedNodes);

            var drawingComponent = userControlNevron.GetDrawingComponent();

            userControlNevron.SupressLabelMoving = true;

            userControlNevron.DisableShapeFormEvents();

            List<Tuple<UndoRedoEdge, UndoRedoEdge>> segmentLocations = null;

            List<NRectangleShape> nodes;
            List<NPointF> locations;
            List<NPointF> newLocations = null;

            // History is paused while shapes move and resumed at the end. The returned
            // LayoutCommand carries the before and after locations instead.
            userControlNevron.HistoryService.Pause();

            // With at most one rectangle selected, every 2D rectangle on the active layer is laid
            // out. The selection is cleared first, and the single selected shape, if any, is
            // reselected afterwards.
            if (selectedRectangleShapes.Count <= 1)
            {
                var singleRectangleShape = view.Selection.Nodes.OfType<NRectangleShape>().FirstOrDefault();
                view.Selection.DeselectAll();

                nodes = userControlNevron.NDrawDocument.ActiveLayer.Children(NFilters.Shape2D)
                    .OfType<NRectangleShape>().ToList();

                // Locations are captured before the layout runs so the command can restore them on
                // undo.
                locations = nodes.Select(node => node.Location).ToList();

                segmentLocations = layout.PerformLayoutForSelectedNodes(drawingComponent);

                if (userControlNevron.DisplayedEdges.Any())
                {
                    // Unconnected nodes get their own placement only when the map shows edges.
                    userControlNevron.SetLocationsForUnconnectedNodes();
                }

                userControlNevron.AdjustLabelPostions(nodes);
                FixEdgesAfterLayout(userControlNevron.DisplayedEdges);

                newLocations = nodes.Select(node => node.Location).ToList();
                UpdateEtherchannelShapes(userControlNevron);

                if (singleRectangleShape != null)
                {
                    view.Selection.SingleSelect(singleRectangleShape);
                }
            }
            else
            {
                nodes = selectedRectangleShapes;
                locations = nodes.Select(node => node.Location).ToList();

                // Selected nodes are split by whether any shape is connected to their inward
                // ports.
                var notConnectedNodes = nodes.Where(n => n.GetShapesConnectedToInwardPorts().Count == 0).ToList();
                var connectedNodes = nodes.Where(n => n.GetShapesConnectedToInwardPorts().Count > 0).ToList();

                if (notConnectedNodes.Count == 0)
                {
                    // All selected nodes are connected, so they are laid out together. Only the
                    // selected 1D paths that carry a tag are reattached.
                    segmentLocations = layout.PerformLayoutForSelectedNodes(drawingComponent);
                    userControlNevron.AdjustLabelPostions(nodes);
                    FixEdgesAfterLayout(view.Selection.Nodes.Filter(NFilters.Shape1D).OfType<NPathShape>().Where(x => x.Tag != null));
                    UpdateEtherchannelShapes(userControlNevron);
                    newLocations = nodes.Select(node => node.Location).ToList();
                }
                else if (notConnectedNodes.Count != 0 && connectedNodes.Count != 0)
                {
                    // For a mix, the unconnected nodes are taken out of the selection during the
                    // layout and put back afterwards. The layout runs only when more than one
                    // connected node remains. Otherwise newLocations stays null and no command is
                    // produced.
                    userControlNevron.DeselectMapEntities(notConnectedNodes);

                    if (connectedNodes.Count > 1)
                    {
                        segmentLocations = layout.PerformLayoutForSelectedNodes(drawingComponent);
                        FixEdgesAfterLayout(userControlNevron.DisplayedEdges);
                        newLocations = nodes.Select(node => node.Location).ToList();
                    }

                    userControlNevron.AdjustLabelPostions(nodes);
                    userControlNevron.SelectMapEntities(notConnectedNodes);
                }
            }

            LayoutCommand layoutCommand = null;

            // newLocations is null when no layout ran, for example when every selected node is
            // unconnected. In that case nothing is stored and the method returns null.
            if (newLocations != null)
            {
                // The final shape positions are written back into each node's style data.
                nodes.ForEach(i => i.NodeData().Style.Location = i.Location.ToPointF());

                layoutCommand = new LayoutCommand(userControlNevron, nodes, locations, newLocations, segmentLocations);

                var endPoints = nodes.Where(x => x.MapEndPoint() != null).ToList();

                var doc = userControlNevron.NDrawDocument;
                var canvas = userControlNevron.MapEntity;
                doc.BeginInit();
                foreach (var endPoint in endPoints)
                {
                    var id = endPoint.NodeData().Id;
                    var old = endPoint.MapEndPoint();
                    if (old != null)
                    {
                        // The end point shape stores an offset relative to its node: a control at
                        // (300,200) with the node at (250,150) is stored as (50,50).
                        canvas.EndPointShapes.First(x => x.EndPointDataId == id).Location =
                            new System.Drawing.PointF(old.GetControlInNevronWrapper.Location.X - endPoint.Location.X,
                                old.GetControlInNevronWrapper.Location.Y - endPoint.Location.Y);

                        userControlNevron.AdjustMapEndPointConnector(endPoint);
                    }
                }
                doc.EndInit();
            }

            userControlNevron.SupressLabelMoving = false;
            userControlNevron.DeselectAllEdges();

            // Restores the text shapes deselected at the start, then fits the view to the new
            // content.
            view.Selection.MultiSelect(savedSelection);
            userControlNevron.FitToContentToolStripMenuItemClick();

            userControlNevron.NDrawDocument.EndInit();
            userControlNevron.nDrawingView.EndInit();

            // History and shape form events are resumed only after the document's EndInit calls.
            userControlNevron.HistoryService.Resume();
            userControlNevron.EnableShapeFormEvents();

            // Records the layout name and the local time of the run in the statistics storage.
            StatStorage.Write("NTM", StatStorage.CommonAppEvents.DangerZone, $"{layoutName} layout applied at {DateTime.Now}");

            return layoutCommand;
        }

        internal static void UpdateEtherchannelShapes(UserControlNevron userControlNevron)
        {
            // Etherchannel updates are carried out entirely by the control's FixLinksForNodes.
            userControlNevron.FixLinksForNodes();
        }
    }
}
