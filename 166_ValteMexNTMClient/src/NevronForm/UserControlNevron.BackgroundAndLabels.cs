/*
 * Lays out map shapes on a Nevron drawing view: it fans out parallel links between two nodes,
 * sets, removes, stretches or centers a background image, places node labels against a chosen node
 * edge, and undoes hover styling when the mouse leaves a shape. The background methods make their
 * style changes between BeginInit and EndInit on the drawing view, then refresh all views and
 * invoke UpdateUndoRedoButtons. Label placement reads the node's LabelData offset and
 * NearestCenterOfEdge value and writes the label shape's Location. FixLinksForNodes disables shape
 * form events while it rewrites port offsets and enables them again at the end.
 */
#pragma warning disable 1591

namespace ValteMex.NTM.Client.NevronForm
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    using Nevron.Diagram;
    using Nevron.Diagram.WinForm;
    using Nevron.GraphicsCore;

    using ValteMex.Logging;
    using ValteMex.NTM.Client.Helpers;
    using ValteMex.NTM.Client.Properties;
    using ValteMex.NTM.Common.Enums;
    using ValteMex.NTM.MapModel.DataAbstractionLayer;
    using ValteMex.NTM.MapModel.Interface;

    using DrawingPoint = System.Drawing.Point;
    using FontStyle = System.Drawing.FontStyle;
    using NativePoint = Nevron.GraphicsCore.NPoint;

    public partial class UserControlNevron : IMapLayout, IUndoRedo
    {
        #region public methods

        public void FixLinksForNodes(List<NPathShape> displayedEdges)
        {
            DisableShapeFormEvents();
            // Groups links by their ordered (FromShape, ToShape) pair; anonymous types compare by
            // member values, so all A→B links land in one group and B→A links in another.
            var listGroups = displayedEdges.GroupBy(e => new { e.FromShape, e.ToShape }).ToList();
            var listGroupsWithBack = new List<List<NPathShape>>();
            // Each pass takes the last group and, if a reverse-direction group exists, merges the
            // two, so links in both directions between the same nodes share one fan. Both groups
            // leave the work list, so each pair is handled once.
            while (listGroups.Any())
            {
                var curGroup = listGroups.Last();
                var backGroup = listGroups.FirstOrDefault(x => x.Key.FromShape == curGroup.Key.ToShape && x.Key.ToShape == curGroup.Key.FromShape);
                if (backGroup != null)
                {
                    // Only visible links are kept, so hidden links get no slot and do not widen
                    // the fan.
                    listGroupsWithBack.Add(backGroup.Union(curGroup).Where(x => x.Visible).ToList());
                    listGroups.Remove(backGroup);
                }
                else
                {
                    listGroupsWithBack.Add(curGroup.Where(x => x.Visible).ToList());
                }
                listGroups.Remove(curGroup);
            }
            // A group whose links are all hidden becomes an empty list, and this filter skips it.
            foreach (var groups in listGroupsWithBack.Where(x => x.Count >= 1))
            {
                // The first link's tag supplies the two node shapes used for the direction vector
                // of the whole group.
                var tag = groups.First().Tag as EdgeShapeTag;
                if (tag != null)
                {
                    var points = mapEntityManager.VectorAngles(tag.BeginPort.Shape as NRectangleShape, tag.EndPort.Shape as NRectangleShape);
                    // Slots are 12 units apart and centered on zero. Three links give a start of
                    // -12*2/2 = -12 and shifts -12, 0, 12; two links give -6 and 6; one link gives
                    // 0.
                    var path = -12 * (groups.Count - 1) / 2f;
                    foreach (var edge in groups)
                    {
                        tag = edge.Tag as EdgeShapeTag;
                        if (tag != null)
                        {
                            // The shift value is stored in the port's Tag as well as being applied
                            // to its offset.
                            tag.BeginPort.Tag = path;
                            // (path * -Y, path * X) is perpendicular to the vector (X, Y) from
                            // VectorAngles, so each link moves sideways from the line between the
                            // nodes. The Y part also adds half the shape's height.
                            tag.BeginPort.Offset = new NSizeF(path * -points.Y, tag.BeginPort.Shape.Bounds.Height / 2 + path * points.X);
                            tag.EndPort.Tag = path;
                            tag.EndPort.Offset = new NSizeF(path * -points.Y, tag.EndPort.Shape.Bounds.Height / 2 + path * points.X);
                            path += 12;
                        }
                    }
                    // Finds the first link in the group that has an etherchannel with links, so
                    // the etherchannel position is updated once per group after all offsets are
                    // set.
                    tag = groups.Select(x => x.Tag).Cast<EdgeShapeTag>().FirstOrDefault(x => x.Etherchannel != null && x.Etherchannel.Links != null);
                    if (tag != null)
                    {
                        this.UpdateEtherchanelPosition(tag.Etherchannel);
                    }
                }
            }
            this.EnableShapeFormEvents();
        }

        public void RefreshAllViews()
        {
            this.NDrawDocument.RefreshAllViews();
        }

        public void SetBackgroundWithDialog()
        {
            // The dialog opens in a "Network Topology Mapper Backgrounds" folder under the user's
            // Pictures folder.
            var openFileDialog = new OpenFileDialog
            {
                Filter = Resources.LSGUICODE_YP0_2,
                Title = Resources.LSGUICODE_YP0_3,
                InitialDirectory =
                    Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) +
                    @"\Network Topology Mapper Backgrounds"
            };

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                var backgroundSize = new FileInfo(openFileDialog.FileName).Length;

                // 5242880 bytes is 5 × 1024 × 1024 (5 MiB). A larger file is rejected with a
                // message before any image decoding is attempted.
                if (backgroundSize > 5242880L)
                {
                    MessageBox.Show(Resources.LSGUICODE_AC0_11);
                    return;
                }

                this.SetBackground(openFileDialog.FileName);
            }
        }

        public void SetBackground(string backgroundPath)
        {
            System.Drawing.Bitmap background;

            try
            {
                // A false result means the image decoded but has too many pixels. A file that
                // cannot be opened or decoded throws instead and gets the separate warning in the
                // catch block.
                if (!LoadAndValidateBitmap(backgroundPath, out background))
                {
                    MessageBox.Show(string.Format(Resources.LSGUICODE_YP0_74, Environment.NewLine), Resources.LSGUICODE_YP0_75,  MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    return;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Resources.LSGUICODE_VI0_6, Resources.LSGUICODE_YP0_75, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            this.nDrawingView.BeginInit();
            var backgroundStyle = this.nDrawingView.Document.BackgroundStyle;
            // The new fill style takes the bitmap from LoadAndValidateBitmap, and the bitmap is
            // not disposed here.
            var imageFillStyle = new NImageFillStyle(background);
            imageFillStyle.TextureMappingStyle = new NTextureMappingStyle { MapLayout = MapLayout.Centered };
            backgroundStyle.FillStyle = imageFillStyle;
            this.nDrawingView.EndInit();

            this.RefreshAllViews();
            this.UpdateUndoRedoButtons.Invoke();
        }

        /// <summary>
        /// Returns false, and disposes the bitmap, when width × height exceeds 2073600 (1920 ×
        /// 1080). A 1920×1080 image passes, but a 1921×1080 image fails. On success the caller
        /// receives the open bitmap. Load failures throw from the Bitmap constructor.
        /// </summary>
        private bool LoadAndValidateBitmap(string backgroundPath, out System.Drawing.Bitmap bmp)
        {
            var tempBackground = new System.Drawing.Bitmap(backgroundPath);

            if (tempBackground.Width * tempBackground.Height > 2073600)
            {
                bmp = null;
                tempBackground.Dispose();

                return false;
            }

            bmp = tempBackground;
            return true;
        }

        public void RemoveBackground()
        {
            this.nDrawingView.BeginInit();
            // Replacing the image with a solid white fill means FitBackground and
            // CenterBackground, which cast the fill to NImageFillStyle, need a new image
            // background set before they are called again.
            this.nDrawingView.Document.BackgroundStyle.FillStyle = new NColorFillStyle(Color.White);
            this.nDrawingView.EndInit();

            this.RefreshAllViews();
            this.UpdateUndoRedoButtons.Invoke();
        }

        public void FitBackground()
        {
            this.nDrawingView.BeginInit();
            // Reuses the bitmap already in the background and wraps it in a new fill style with
            // Stretched mapping, instead of changing the existing style's mapping.
            var background = ((NImageFillStyle)this.nDrawingView.Document.BackgroundStyle.FillStyle).Bitmap;
            var backgroundStyle = this.nDrawingView.Document.BackgroundStyle;
            var imageFillStyle = new NImageFillStyle(background);
            imageFillStyle.TextureMappingStyle = new NTextureMappingStyle { MapLayout = MapLayout.Stretched };
            backgroundStyle.FillStyle = imageFillStyle;
            this.nDrawingView.EndInit();

            this.RefreshAllViews();
            this.UpdateUndoRedoButtons.Invoke();
        }

        private void CenterBackground()
        {
            this.nDrawingView.BeginInit();
            // Same as FitBackground, but it switches the current image back to Centered mapping.
            var background = ((NImageFillStyle)this.nDrawingView.Document.BackgroundStyle.FillStyle).Bitmap;
            var backgroundStyle = this.nDrawingView.Document.BackgroundStyle;
            var imageFillStyle = new NImageFillStyle(background);
            imageFillStyle.TextureMappingStyle = new NTextureMappingStyle { MapLayout = MapLayout.Centered };
            backgroundStyle.FillStyle = imageFillStyle;
            this.nDrawingView.EndInit();

            this.RefreshAllViews();
            this.UpdateUndoRedoButtons.Invoke();
        }

        public void AdjustLabelPostions(IEnumerable<NRectangleShape> nodes)
        {
            foreach (var item in nodes)
            {
                this.AdjustLabelPostion(item);
            }
        }

        /// <summary>
        /// Repositions the label of every node in RectangleShapes, unlike the overload above that
        /// takes an explicit node list.
        /// </summary>
        public void AdjustLabelPostions()
        {
            foreach (var item in this.RectangleShapes.Select(i => i.Value))
            {
                this.AdjustLabelPostion(item);
            }
        }

        /// <summary>
        /// Tolerates a null node and null NodeData, and creates default label data with offset (0,
        /// 7) when none exists; AdjustLabelPostionNotSafe does neither.
        /// </summary>
        public void AdjustLabelPostion(NRectangleShape node)
        {
            if (node == null)
            {
                return;
            }

            var nodeData = node.NodeData();
            if (nodeData == null)
            {
                return;
            }

            if (nodeData.Label == null)
            {
                nodeData.Label = new LabelData
                {
                    Offset = new PointF(0, 7)
                };
            }

            var label = node.LabelShape();
            var borderGap = 0f;
            var labelTop = 0f;

            // An unset edge is resolved once from where the label currently sits relative to the
            // node, and is then stored so later calls reuse it.
            if (nodeData.Label.NearestCenterOfEdge == LabelNearestCenterOfEdge.None)
            {
                nodeData.Label.NearestCenterOfEdge = this.GetTheNearestEdge(label, node);
                this.SetTextShapeOffset(label, true);
            }

            var offset = nodeData.Label.Offset;

            switch (nodeData.Label.NearestCenterOfEdge)
            {
                // Top puts the label's top at the node's bottom plus offset.Y, centered
                // horizontally. For a node at (100, 50), 40×40, a 60×20 label and offset (0, 7): X
                // = 100 + 20 + 0 - 30 = 90 and Y = 50 + 40 + 7 = 97.
                case LabelNearestCenterOfEdge.Top:
                    {
                        borderGap = node.Location.X + (node.Width / 2) + offset.X - (label.Width / 2);
                        labelTop = node.Location.Y + node.Height + offset.Y;

                        break;
                    }

                // Right puts the label's right edge at the node's left edge, shifted by offset.X,
                // centered vertically.
                case LabelNearestCenterOfEdge.Right:
                    {
                        borderGap = node.Location.X - label.Width + offset.X;
                        labelTop = node.Location.Y + (node.Height / 2) + offset.Y - (label.Height / 2);

                        break;
                    }

                // Left puts the label's left edge at the node's right edge, shifted by offset.X.
                case LabelNearestCenterOfEdge.Left:
                    {
                        borderGap = node.Location.X + node.Width + offset.X;
                        labelTop = node.Location.Y + (node.Height / 2) + offset.Y - (label.Height / 2);

                        break;
                    }

                // Bottom puts the label's bottom edge offset.Y above the node's top edge. The
                // offset is subtracted here, unlike the Top case.
                case LabelNearestCenterOfEdge.Bottom:
                    {
                        borderGap = node.Location.X + (node.Width / 2) + offset.X - (label.Width / 2);
                        labelTop = node.Location.Y - offset.Y - label.Height;

                        break;
                    }
            }

            // The flag is raised only around this assignment. Resetting it straight after keeps it
            // from applying to later label moves.
            this.SupressLabelMoving = true;
            label.Location = new NPointF(borderGap, labelTop);
            this.SupressLabelMoving = false;
        }

        /// <summary>
        /// Performs the same placement as AdjustLabelPostion, but the caller must ensure that node,
        /// its NodeData and its Label are all non-null. This method also leaves SupressLabelMoving
        /// untouched.
        /// </summary>
        public void AdjustLabelPostionNotSafe(NRectangleShape node)
        {
            var nodeData = node.NodeData();
            var label = node.LabelShape();
            var borderGap = 0f;
            var labelTop = 0f;

            if (nodeData.Label.NearestCenterOfEdge == LabelNearestCenterOfEdge.None)
            {
                nodeData.Label.NearestCenterOfEdge = this.GetTheNearestEdge(label, node);
                this.SetTextShapeOffset(label, true);
            }

            var offset = nodeData.Label.Offset;

            switch (nodeData.Label.NearestCenterOfEdge)
            {
                case LabelNearestCenterOfEdge.Top:
                    {
                        borderGap = node.Location.X + (node.Width / 2) + offset.X - (label.Width / 2);
                        labelTop = node.Location.Y + node.Height + offset.Y;

                        break;
                    }

                case LabelNearestCenterOfEdge.Right:
                    {
                        borderGap = node.Location.X - label.Width + offset.X;
                        labelTop = node.Location.Y + (node.Height / 2) + offset.Y - (label.Height / 2);

                        break;
                    }

                case LabelNearestCenterOfEdge.Left:
                    {
                        borderGap = node.Location.X + node.Width + offset.X;
                        labelTop = node.Location.Y + (node.Height / 2) + offset.Y - (label.Height / 2);

                        break;
                    }

                case LabelNearestCenterOfEdge.Bottom:
                    {
                        borderGap = node.Location.X + (node.Width / 2) + offset.X - (label.Width / 2);
                        labelTop = node.Location.Y - offset.Y - label.Height;

                        break;
                    }
            }

            label.Location = new NPointF(borderGap, labelTop);
        }

        public void AdjustSizeAndLabelPostion(NRectangleShape node)
        {
            var labelShape = node.LabelShape();
            // The label's text is measured in the drawing view's font, and an empty measured size
            // leaves the label unchanged.
            var labelSize = TextRenderer.MeasureText(labelShape.Text, this.nDrawingView.Font);
            if (labelSize == new SizeF(0, 0))
            {
                return;
            }

            // The height is scaled before positioning, because the vertical placement formulas in
            // AdjustLabelPostion use the label's height.
            labelShape.Height = labelSize.Height * LabelHeightCoeficient;

            this.AdjustLabelPostion(node);

            // Adjust label by text width
            if (labelShape.Width != labelSize.Width + 20)
            {
                // Half the width change is added to X so the label keeps its center. For width 100
                // and text width 50: dx = (100 - 50 - 20) / 2 = 15, new width 70, and the center
                // stays at X + 50.
                var dx = (labelShape.Width - labelSize.Width - 20) / 2;
                labelShape.Width = labelSize.Width + 20;
                labelShape.Location = new NPointF(labelShape.Location.X + dx, labelShape.Location.Y);
            }

            // The inward port is moved to half the new height so links attach at the label's
            // vertical middle.
            labelShape.Ports.DefaultInwardPort.Offset = new NSizeF(0, labelShape.Height / 2);
        }

        public List<NRectangleShape> AddNodes(IList<NodeData> nodes)
        {
            // Materializes the shapes created by the entity manager into a list.
            return this.mapEntityManager.AddNodes(nodes).ToList();
        }

        #endregion

        #region event callbacks

        internal void NodeShapeMouseLeave(NNodeViewEventArgs args)
        {
            string tooltipMsgToLog = string.Empty;
            try
            {
                // While a selection is in progress, leaving a shape changes neither styles nor
                // tooltips.
                if (_selectionStarted)
                {
                    return;
                }

                if (args.Node is NRectangleShape)
                {
                    // removing tooltip from node
                    _nodeToolTip.Hide();
                    NRectangleShape node = args.Node as NRectangleShape;
                    NodeData nodeData = node.NodeData();
                    if (nodeData != null && nodeData.DiscoveryResult != null)
                    {
                        // The target description is built before any styling, so the error log in
                        // the catch block can name the node.
                        tooltipMsgToLog = string.Format(
                            "Target type: {0}; Target details: {1}({2});",
                            "NODE",
                            nodeData.DiscoveryResult.IPAddress,
                            nodeData.DiscoveryResult.SysName);
                    }
                    if (nodeData != null)
                    {
                        if (nodeData.Masked && node.LabelShape() != null)
                        {
                            // History is paused so that resetting a masked node's label to regular
                            // black text is not recorded as an undoable change.
                            this.HistoryService.Pause();
                            node.LabelShape().Style.TextStyle.FontStyle.Style = FontStyle.Regular;
                            node.LabelShape().Style.TextStyle.FillStyle = new NColorFillStyle(Color.Black);
                            this.HistoryService.Resume();
                        }
                    }

                    this._nodeToolTip.Dispose();
                    // The icon is refreshed only for a selected node that has hidden neighbors.
                    if (HasHiddenNeighbors(nodeData) && IsNodeSelected(node))
                    {
                        UpdateNodeIcon(nodeData, node, true, false);
                    }
                }
                else if (args.Node is NEllipseShape)
                {
                    // The edge tooltip's Tag holds the stroke style saved before hover
                    // highlighting, and it is restored here on the ellipse shape.
                    if (_edgeToolTip != null && _edgeToolTip.Tag is NStrokeStyle)
                    {
                        this.HistoryService.Pause();
                        var node = args.Node as NEllipseShape;
                        node.Style.StrokeStyle = _edgeToolTip.Tag as NStrokeStyle;
                        foreach (var nLogicalLineLabel in node.Labels)
                        {
                            // For ellipse shapes, the label frame border is cleared to
                            // transparent.
                            if (nLogicalLineLabel is NLogicalLineLabel) (nLogicalLineLabel as NLogicalLineLabel).Style.TextStyle.BackplaneStyle.StandardFrameStyle.InnerBorderColor = Color.Transparent;
                        }
                        this.HistoryService.Resume();
                        // removing tooltip from edge
                        _edgeToolTip.Hide();
                        _edgeToolTip.Dispose();
                    }
                }
                else if (args.Node is NPathShape)
                {
                    // removing tooltip from edge
                    NPathShape node = args.Node as NPathShape;
                    // The first edge's source and target IP address and system name go into the
                    // log text.
                    EdgeData[] edgeDatas = (node.Tag as EdgeShapeTag).Edges;
                    if (edgeDatas != null && edgeDatas.Any())
                    {
                        tooltipMsgToLog = string.Format(
                            "Target type: {0}; Target details: {1}({2}) - {3}({4});",
                            "EDGE",
                            edgeDatas[0].SourceNode.DiscoveryResult.IPAddress,
                            edgeDatas[0].SourceNode.DiscoveryResult.SysName,
                            edgeDatas[0].TargetNode.DiscoveryResult.IPAddress,
                            edgeDatas[0].TargetNode.DiscoveryResult.SysName);
                    }
                    if (_edgeToolTip != null && _edgeToolTip.Tag is NStrokeStyle)
                    {
                        this.HistoryService.Pause();
                        node.Style.StrokeStyle = _edgeToolTip.Tag as NStrokeStyle;
                        foreach (var nLogicalLineLabel in node.Labels)
                        {
                            if (nLogicalLineLabel is NLogicalLineLabel)
                            {
                                (nLogicalLineLabel as NLogicalLineLabel).Style.TextStyle.BackplaneStyle.StandardFrameStyle.InnerBorderColor = node.Style.StrokeStyle.Color;
                            }
                        }
                        this.HistoryService.Resume();
                        _edgeToolTip.Hide();
                        _edgeToolTip.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while hiding tooltips or restoring styles is logged with the target
                // description built so far, and is not rethrown.
                _log.ErrorFormat("Error during hiding of tooltip. {0} Exception message: {1}; Exception details: {2}", tooltipMsgToLog, e.Message, e.StackTrace);
            }
        }

        #endregion
    }
}
#pragma warning restore 1591
