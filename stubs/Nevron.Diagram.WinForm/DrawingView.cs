// Stands in for the Nevron diagram view (Nevron.Diagram.WinForm): a Windows Forms control that draws its
// drawing document plainly, zooms and scrolls it, selects shapes with the mouse, moves them with the
// move tool and joins two shapes with the connector tool; and the pan-and-zoom preview control.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Nevron.Dom;
using Nevron.GraphicsCore;

namespace Nevron.Diagram.WinForm
{
    /// <summary>Names of the view's standard tools.</summary>
    public static class NDWFR
    {
        public const string ToolMove = "Move";
        public const string ToolCreateConnector = "Create Connector";
        public const string ToolSelector = "Selector";
    }

    public enum ConnectorType
    {
        Line
    }

    public class NTool
    {
        public NTool(string name)
        {
            Name = name;
            Enabled = true;
        }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        /// <summary>Whether the tool is in the middle of its work (a drag it started).</summary>
        public virtual bool IsActive
        {
            get { return false; }
        }

        public NDrawingView View { get; internal set; }

        /// <summary>Ends the tool's work in progress.</summary>
        public virtual void Deactivate()
        {
        }

        public virtual bool ProcessMouseMove(MouseEventArgs e)
        {
            return false;
        }
    }

    public class NMoveTool : NTool
    {
        public NMoveTool()
            : base(NDWFR.ToolMove)
        {
        }

        public bool AllowDuplication { get; set; }
    }

    /// <summary>Draws a connector from the shape where the mouse went down to the shape where it goes up.</summary>
    public class NCreateConnectorTool : NTool
    {
        private NShape _from;
        private NShape _to;

        public NCreateConnectorTool()
            : base(NDWFR.ToolCreateConnector)
        {
        }

        /// <summary>The kind of connector the tool draws; the stand-in draws lines.</summary>
        public ConnectorType ConnectorType { get; set; }

        /// <summary>When false, a connector is only made between two shapes.</summary>
        public bool AllowCreateDisconnected { get; set; }

        /// <summary>The connector being drawn, while the mouse is down.</summary>
        public NPathShape Preview { get; private set; }

        public NShape GetFromShape()
        {
            return _from;
        }

        public NShape GetToShape()
        {
            return _to;
        }

        public void RequestReadyToActivateCursor(Cursor cursor)
        {
            if (View != null && cursor != null)
            {
                View.Cursor = cursor;
            }
        }

        public override bool ProcessMouseMove(MouseEventArgs e)
        {
            if (Preview != null && View != null)
            {
                _to = View.HitShape(e.Location);
            }

            return Preview != null;
        }

        public override bool IsActive
        {
            get { return Preview != null; }
        }

        public override void Deactivate()
        {
            Preview = null;
            _from = _to = null;
        }

        internal void Begin(NShape from)
        {
            _from = from;
            _to = null;
            Preview = from == null ? null : new NLineShape();
        }

        internal void End(NShape to)
        {
            _to = to;
            if (Preview != null && _from != null && _to != null && _from != _to && View != null && View.Document != null)
            {
                var line = (NLineShape)Preview;
                View.Document.ActiveLayer.AddChild(line);
                line.StartPlug.Connect(_from.Ports.DefaultInwardPort);
                line.EndPlug.Connect(_to.Ports.DefaultInwardPort);
                View.Invalidate();
            }

            Preview = null;
        }
    }

    public class NToolCollection : List<NTool>
    {
        public NTool GetToolByName(string name)
        {
            return this.FirstOrDefault(t => t.Name == name);
        }

        public void DisableAllTools()
        {
            ForEach(t => t.Enabled = false);
        }

        public void DisableTools(params string[] names)
        {
            ForEach(t => t.Enabled = t.Enabled && !names.Contains(t.Name));
        }

        public void EnableTools(params string[] names)
        {
            ForEach(t => t.Enabled = t.Enabled || names.Contains(t.Name));
        }
    }

    public class NController
    {
        public NController()
        {
            Tools = new NToolCollection
            {
                new NTool(NDWFR.ToolSelector),
                new NMoveTool(),
                new NTool("Pan tool"),
                new NTool("Mouse wheel scroll and zoom tool")
            };
        }

        public NToolCollection Tools { get; private set; }
    }

    public class NInteractiveAppearance
    {
        public NInteractiveAppearance()
        {
            SelectedStrokeStyle = new NStrokeStyle(Color.Blue);
        }

        public NStrokeStyle SelectedStrokeStyle { get; set; }

        public NFillStyle SelectedTextFillStyle { get; set; }
    }

    public class NSmartPaintService
    {
        public int AmbientDeviceInflate { get; set; }
    }

    public class NViewport
    {
        private readonly NView _view;

        internal NViewport(NView view)
        {
            _view = view;
        }

        public NPointF Location
        {
            get { return _view.ViewportOrigin; }
        }

        public NRectangleF Bounds
        {
            get
            {
                return new NRectangleF(_view.ViewportOrigin.X, _view.ViewportOrigin.Y,
                    _view.ClientSize.Width / _view.ScaleX, _view.ClientSize.Height / _view.ScaleY);
            }
        }
    }

    public class NSelection
    {
        private readonly NView _view;
        private readonly List<INNode> _nodes = new List<INNode>();

        internal NSelection(NView view)
        {
            _view = view;
        }

        public NNodeList Nodes
        {
            get { return new NNodeList(_nodes); }
        }

        public int NodesCount
        {
            get { return _nodes.Count; }
        }

        public INNode FirstNode
        {
            get { return _nodes.FirstOrDefault(); }
        }

        public void SingleSelect(INNode node)
        {
            DeselectAll();
            Select(node);
        }

        public void ClickSelect(INNode node)
        {
            SingleSelect(node);
        }

        public void MultiSelect(INNode node)
        {
            Select(node);
        }

        public void MultiSelect(NNodeList nodes)
        {
            foreach (var node in nodes)
            {
                Select(node);
            }

            Sink(s => s.OnMultiSelectionEnded(_view));
        }

        public void Deselect(INNode node)
        {
            if (node != null && _nodes.Contains(node) && Allow(node, false))
            {
                _nodes.Remove(node);
                _view.Invalidate();
            }
        }

        public void Deselect(NNodeList nodes)
        {
            foreach (var node in nodes)
            {
                Deselect(node);
            }
        }

        public void DeselectAll()
        {
            Deselect(Nodes);
        }

        private void Select(INNode node)
        {
            if (node != null && !_nodes.Contains(node) && Allow(node, true))
            {
                _nodes.Add(node);
                _view.Invalidate();
            }
        }

        private bool Allow(INNode node, bool select)
        {
            return _view.Document == null || _view.Document.EventSinkService.OnNodeSelecting(node, select);
        }

        private void Sink(Action<NEventSinkService> action)
        {
            if (_view.Document != null)
            {
                action(_view.Document.EventSinkService);
            }
        }
    }

    /// <summary>A scaled, scrolled view of a drawing document.</summary>
    public class NView : UserControl, INView
    {
        private float _scale = 1f;
        private NPointF _origin;

        public NView()
        {
            DoubleBuffered = true;
            InteractiveAppearance = new NInteractiveAppearance();
            Viewport = new NViewport(this);
            Selection = new NSelection(this);
            Style = new NStyle();
        }

        public event NodePropertyEventHandler PropertyChanged;

        public NDrawingDocument Document { get; set; }

        public NInteractiveAppearance InteractiveAppearance { get; private set; }

        public NSelection Selection { get; private set; }

        /// <summary>The view's own style, e.g. the stroke of its selection marks.</summary>
        public NStyle Style { get; private set; }

        public NViewport Viewport { get; private set; }

        public float ScaleX
        {
            get { return _scale; }
            set { Zoom(value, Viewport.Bounds.Center); }
        }

        /// <summary>The view keeps one scale for both axes.</summary>
        public float ScaleY
        {
            get { return _scale; }
            set { Zoom(value, Viewport.Bounds.Center); }
        }

        public NPointF ViewportOrigin
        {
            get { return _origin; }
            set
            {
                _origin = value;
                OnViewPropertyChanged("ViewportOrigin");
            }
        }

        public void Zoom(float scale)
        {
            Zoom(scale, Viewport.Bounds.Center);
        }

        /// <summary>Sets the scale and keeps the given document point in the middle of the view.</summary>
        public void Zoom(float scale, NPointF center)
        {
            if (scale <= 0)
            {
                return;
            }

            _scale = scale;
            _origin = new NPointF(center.X - ClientSize.Width / 2f / scale, center.Y - ClientSize.Height / 2f / scale);
            OnViewPropertyChanged("ScaleX");
            OnViewPropertyChanged("ScaleY");
        }

        public void ZoomIn()
        {
            Zoom(_scale * 1.25f);
        }

        public void ZoomIn(NPointF center)
        {
            Zoom(_scale * 1.25f, center);
        }

        public void ZoomOut()
        {
            Zoom(_scale / 1.25f);
        }

        public void ZoomOut(NPointF center)
        {
            Zoom(_scale / 1.25f, center);
        }

        public NPointF GetMousePositionInScene()
        {
            return ToScene(PointToClient(MousePosition));
        }

        internal NPointF ToScene(Point point)
        {
            return new NPointF(point.X / _scale + _origin.X, point.Y / _scale + _origin.Y);
        }

        protected void OnViewPropertyChanged(string propertyName)
        {
            Invalidate();
            if (PropertyChanged != null)
            {
                PropertyChanged(new NNodePropertyEventArgs(Document, propertyName));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Document == null)
            {
                return;
            }

            e.Graphics.ScaleTransform(_scale, _scale);
            e.Graphics.TranslateTransform(-_origin.X, -_origin.Y);
            NDocumentPainter.Paint(e.Graphics, Document);
            PaintOverlay(e.Graphics);
        }

        protected virtual void PaintOverlay(Graphics graphics)
        {
        }
    }

    public class NDrawingView : NView, System.ComponentModel.ISupportInitialize
    {
        private NShape _hover;
        private NShape _dragged;
        private Point _lastMouse;

        public NDrawingView()
        {
            Controller = new NController();
            SmartPaintService = new NSmartPaintService();
            foreach (var tool in Controller.Tools)
            {
                tool.View = this;
            }
        }

        public event EventHandler ToolActivated;

        public event EventHandler ToolDeactivated;

        public NController Controller { get; private set; }

        public NSmartPaintService SmartPaintService { get; private set; }

        public NBinaryState DesignTimeState { get; set; }

        public NEventSinkService EventSinkService
        {
            get { return Document == null ? null : Document.EventSinkService; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            if (Document != null)
            {
                Document.AddView(this);
            }
        }

        /// <summary>The topmost visible 2D shape under a point of the control.</summary>
        internal NShape HitShape(Point point)
        {
            if (Document == null)
            {
                return null;
            }

            var p = ToScene(point);
            return Document.ActiveLayer.Children().OfType<NShape>()
                .Where(s => s.Visible && !(s is NPathShape))
                .LastOrDefault(s => s.Bounds.ToRectangleF().Contains(p.X, p.Y));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            _lastMouse = e.Location;
            var shape = HitShape(e.Location);
            var connector = ActiveConnectorTool();
            if (connector != null)
            {
                connector.View = this;
                connector.Begin(shape);
                Raise(ToolActivated);
                return;
            }

            if (shape == null)
            {
                Selection.DeselectAll();
            }
            else
            {
                if (!Selection.Nodes.Contains(shape))
                {
                    Selection.SingleSelect(shape);
                }

                var move = Controller.Tools.GetToolByName(NDWFR.ToolMove);
                _dragged = move != null && move.Enabled && e.Button == MouseButtons.Left ? shape : null;
                shape.RaiseMouseDown(e.Button);
                EventSinkService.OnNodeMouseDown(shape, e.Button);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var connector = ActiveConnectorTool();
            if (connector != null)
            {
                connector.ProcessMouseMove(e);
                return;
            }

            var shape = HitShape(e.Location);
            if (shape != _hover)
            {
                if (_hover != null)
                {
                    _hover.RaiseMouseLeave();
                }

                _hover = shape;
                if (shape != null)
                {
                    shape.RaiseMouseEnter();
                    EventSinkService.OnNodeMouseEnter(shape);
                }
            }

            if (_dragged != null)
            {
                var dx = (e.X - _lastMouse.X) / ScaleX;
                var dy = (e.Y - _lastMouse.Y) / ScaleY;
                foreach (var selected in Selection.Nodes.OfType<NShape>().Where(s => !(s is NPathShape)))
                {
                    selected.Location = new NPointF(selected.Location.X + dx, selected.Location.Y + dy);
                }

                _lastMouse = e.Location;
                Invalidate();
            }
            else if (shape != null)
            {
                shape.RaiseMouseMove(e.Button);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var shape = HitShape(e.Location);
            var connector = ActiveConnectorTool();
            if (connector != null && connector.Preview != null)
            {
                connector.End(shape);
                Raise(ToolDeactivated);
            }

            _dragged = null;
            if (shape != null && Document != null)
            {
                EventSinkService.OnNodeMouseUp(shape, e.Button);
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            var shape = HitShape(PointToClient(MousePosition));
            if (shape != null && Document != null)
            {
                EventSinkService.OnNodeDoubleClick(shape);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (Document != null)
            {
                Document.OnKeyDown(e);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Delta > 0)
            {
                ZoomIn(ToScene(e.Location));
            }
            else if (e.Delta < 0)
            {
                ZoomOut(ToScene(e.Location));
            }
        }

        protected override void PaintOverlay(Graphics graphics)
        {
            var stroke = InteractiveAppearance.SelectedStrokeStyle;
            using (var pen = new Pen(stroke == null ? Color.Blue : stroke.Color))
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                foreach (var shape in Selection.Nodes.OfType<NShape>())
                {
                    var r = shape.Bounds.ToRectangleF();
                    graphics.DrawRectangle(pen, r.X - 2, r.Y - 2, r.Width + 4, r.Height + 4);
                }
            }
        }

        private NCreateConnectorTool ActiveConnectorTool()
        {
            return Controller.Tools.OfType<NCreateConnectorTool>().FirstOrDefault(t => t.Enabled);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    public class NViewportBand
    {
        public NPointF Center { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }
    }

    public class NViewportPreview
    {
        public NViewportPreview()
        {
            Band = new NViewportBand();
        }

        public NViewportBand Band { get; private set; }
    }

    /// <summary>Shows the whole document of its master view small, with the master view's viewport marked.</summary>
    public class NPanAndZoomControl : Control
    {
        public NPanAndZoomControl()
        {
            DoubleBuffered = true;
            ViewportPreview = new NViewportPreview();
        }

        public uint LargeZoomChangeFactor { get; set; }

        public NDrawingView MasterView { get; set; }

        public NViewportPreview ViewportPreview { get; private set; }

        public void UpdateMasterView()
        {
            if (MasterView != null)
            {
                var viewport = MasterView.Viewport.Bounds;
                ViewportPreview.Band.Center = viewport.Center;
                ViewportPreview.Band.Width = viewport.Width;
                ViewportPreview.Band.Height = viewport.Height;
            }

            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var document = MasterView == null ? null : MasterView.Document;
            if (document == null || document.Width <= 0 || document.Height <= 0)
            {
                return;
            }

            var bounds = document.Bounds;
            var scale = Math.Min(ClientSize.Width / bounds.Width, ClientSize.Height / bounds.Height);
            e.Graphics.ScaleTransform(scale, scale);
            e.Graphics.TranslateTransform(-bounds.X, -bounds.Y);
            NDocumentPainter.Paint(e.Graphics, document);
            var band = ViewportPreview.Band;
            using (var pen = new Pen(Color.Red, 1 / scale))
            {
                e.Graphics.DrawRectangle(pen, band.Center.X - band.Width / 2, band.Center.Y - band.Height / 2, band.Width, band.Height);
            }
        }
    }
}
