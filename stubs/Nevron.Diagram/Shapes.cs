// Stands in for the Nevron diagram shapes (Nevron.Diagram, Nevron.Diagram.Shapes): 2D shapes with bounds,
// style, ports and labels, and connectors that join the ports of two shapes.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Nevron.Dom;
using Nevron.GraphicsCore;

[assembly: InternalsVisibleTo("Nevron.Diagram.WinForm")]

namespace Nevron.Diagram
{
    public abstract class NShape : NDiagramElement
    {
        private NRectangleF _bounds;

        protected NShape()
        {
            Style = new NStyle();
            Protection = new NAbilities();
            Ports = new NPortCollection { ParentNode = this };
            Labels = new NLabelCollection { ParentNode = this };
        }

        public event NodeViewEventHandler MouseEnter;

        public event NodeViewEventHandler MouseLeave;

        public event NodeMouseEventHandler MouseDown;

        public event NodeMouseEventHandler MouseMove;

        public virtual NRectangleF Bounds
        {
            get { return _bounds; }
            set
            {
                var document = Document;
                if (document != null && !document.EventSinkService.OnNodeBoundsChanging(this, value))
                {
                    return;
                }

                _bounds = value;
                OnPropertyChanged("Bounds");
                if (document != null)
                {
                    document.EventSinkService.OnNodeBoundsChanged(this);
                }
            }
        }

        public NPointF Location
        {
            get { return Bounds.Location; }
            set { Bounds = new NRectangleF(value, Bounds.Size); }
        }

        public NPointF Center
        {
            get { return Bounds.Center; }
            set { Bounds = new NRectangleF(value.X - Width / 2, value.Y - Height / 2, Width, Height); }
        }

        public float Width
        {
            get { return Bounds.Width; }
            set { Bounds = new NRectangleF(Bounds.X, Bounds.Y, value, Bounds.Height); }
        }

        public float Height
        {
            get { return Bounds.Height; }
            set { Bounds = new NRectangleF(Bounds.X, Bounds.Y, Bounds.Width, value); }
        }

        /// <summary>The shape a connector starts at; a 2D shape has none.</summary>
        public virtual NShape FromShape
        {
            get { return null; }
            set { }
        }

        /// <summary>The shape a connector ends at; a 2D shape has none.</summary>
        public virtual NShape ToShape
        {
            get { return null; }
            set { }
        }

        public virtual NPointF StartPoint
        {
            get { return Center; }
        }

        public virtual NPointF EndPoint
        {
            get { return Center; }
        }

        public float ModelWidth { get; set; }

        public float ModelHeight { get; set; }

        /// <summary>The angle in degrees that Rotate has turned the shape by.</summary>
        public float Angle { get; private set; }

        public string Text { get; set; }

        public NStyle Style { get; set; }

        public string StyleSheetName { get; set; }

        public NInteractionStyle InteractionStyle { get; set; }

        public NAbilities Protection { get; set; }

        public NPortCollection Ports { get; private set; }

        public NLabelCollection Labels { get; private set; }

        /// <summary>The place of the shape among its layer's children; higher is drawn later.</summary>
        public int ZOrder
        {
            get
            {
                var parent = ParentNode as NNodeCollection;
                return parent == null ? 0 : parent.IndexOf(this);
            }
            set
            {
                var parent = ParentNode as NNodeCollection;
                if (parent != null)
                {
                    parent.SetIndex(this, value);
                }
            }
        }

        public void SendToBack()
        {
            var parent = ParentNode as NNodeCollection;
            if (parent != null)
            {
                parent.MoveChild(this, false);
            }
        }

        public void BringToFront()
        {
            var parent = ParentNode as NNodeCollection;
            if (parent != null)
            {
                parent.MoveChild(this, true);
            }
        }

        public void Rotate(CoordinateSystem coordinateSystem, float angle, NPointF pivot)
        {
            Angle = (Angle + angle) % 360;
            var document = Document;
            if (document != null)
            {
                document.EventSinkService.OnNodeTransformChanged(this);
            }
        }

        public void CreateShapeElements(ShapeElementsMask mask)
        {
        }

        /// <summary>The connectors whose plugs are joined to the ports of this shape.</summary>
        public NNodeList GetShapesConnectedToInwardPorts()
        {
            var layer = ParentNode as NNodeCollection;
            if (layer == null)
            {
                return new NNodeList();
            }

            return new NNodeList(layer.Children().OfType<NPathShape>()
                .Where(p => p.FromShape == this || p.ToShape == this));
        }

        public override object Clone()
        {
            var clone = (NShape)base.Clone();
            clone.MouseEnter = clone.MouseLeave = null;
            clone.MouseDown = clone.MouseMove = null;
            clone.Style = Style == null ? null : (NStyle)Style.Clone();
            clone.Ports = (NPortCollection)Ports.Clone();
            clone.Ports.ParentNode = clone;
            clone.Labels = (NLabelCollection)Labels.Clone();
            clone.Labels.ParentNode = clone;
            return clone;
        }

        internal void RaiseMouseEnter()
        {
            if (MouseEnter != null)
            {
                MouseEnter(new NNodeViewEventArgs(this));
            }
        }

        internal void RaiseMouseLeave()
        {
            if (MouseLeave != null)
            {
                MouseLeave(new NNodeViewEventArgs(this));
            }
        }

        internal void RaiseMouseDown(MouseButtons button)
        {
            if (MouseDown != null)
            {
                MouseDown(new NNodeMouseEventArgs(this, button));
            }
        }

        internal void RaiseMouseMove(MouseButtons button)
        {
            if (MouseMove != null)
            {
                MouseMove(new NNodeMouseEventArgs(this, button));
            }
        }
    }

    public class NRectangleShape : NShape
    {
        public NRectangleShape()
        {
        }

        public NRectangleShape(float x, float y, float width, float height)
        {
            Bounds = new NRectangleF(x, y, width, height);
        }

        public NRectangleShape(NRectangleF bounds)
        {
            Bounds = bounds;
        }
    }

    public class NEllipseShape : NShape
    {
    }

    public class NPolygonShape : NShape
    {
    }

    public class NTextShape : NShape
    {
        public NTextShape(string text, NRectangleF bounds)
        {
            Text = text;
            Bounds = bounds;
        }
    }

    /// <summary>Hosts a Windows Forms control on the drawing.</summary>
    public class NWinFormControlHostShape : NShape
    {
        public NWinFormControlHostShape(Control control)
        {
            Control = control;
            if (control != null)
            {
                Bounds = new NRectangleF(control.Left, control.Top, control.Width, control.Height);
            }
        }

        public Control Control { get; set; }
    }

    /// <summary>A connector: a line from the port of one shape to the port of another.</summary>
    public abstract class NPathShape : NShape
    {
        protected NPathShape()
        {
            StartPlug = new NStartPlug { ParentNode = this };
            EndPlug = new NEndPlug { ParentNode = this };
        }

        public NStartPlug StartPlug { get; private set; }

        public NEndPlug EndPlug { get; private set; }

        public override NShape FromShape
        {
            get { return StartPlug.InwardPort == null ? null : StartPlug.InwardPort.Shape; }
            set { StartPlug.Connect(value == null ? null : value.Ports.DefaultInwardPort); }
        }

        public override NShape ToShape
        {
            get { return EndPlug.InwardPort == null ? null : EndPlug.InwardPort.Shape; }
            set { EndPlug.Connect(value == null ? null : value.Ports.DefaultInwardPort); }
        }

        public override NPointF StartPoint
        {
            get { return StartPlug.InwardPort == null ? Bounds.Location : StartPlug.InwardPort.Location; }
        }

        public override NPointF EndPoint
        {
            get
            {
                return EndPlug.InwardPort == null
                    ? new NPointF(Bounds.X + Bounds.Width, Bounds.Y + Bounds.Height)
                    : EndPlug.InwardPort.Location;
            }
        }

        public NPointF[] Points
        {
            get { return new[] { StartPoint, EndPoint }; }
        }

        public float Length
        {
            get
            {
                var dx = EndPoint.X - StartPoint.X;
                var dy = EndPoint.Y - StartPoint.Y;
                return (float)Math.Sqrt(dx * dx + dy * dy);
            }
        }

        public override NRectangleF Bounds
        {
            get
            {
                if (StartPlug.InwardPort == null || EndPlug.InwardPort == null)
                {
                    return base.Bounds;
                }

                var a = StartPlug.InwardPort.Location;
                var b = EndPlug.InwardPort.Location;
                return new NRectangleF(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Abs(a.X - b.X), Math.Abs(a.Y - b.Y));
            }
            set { base.Bounds = value; }
        }

        public override object Clone()
        {
            var clone = (NPathShape)base.Clone();
            clone.StartPlug = new NStartPlug { ParentNode = clone };
            clone.StartPlug.Connect(StartPlug.InwardPort);
            clone.EndPlug = new NEndPlug { ParentNode = clone };
            clone.EndPlug.Connect(EndPlug.InwardPort);
            return clone;
        }
    }

    public class NLineShape : NPathShape
    {
    }

    /// <summary>A rectangle primitive of a shape's drawing.</summary>
    public class NRectanglePath : NDiagramElement
    {
    }

    /// <summary>A line primitive of a shape's drawing.</summary>
    public class NLinePath : NDiagramElement
    {
    }

    public class NStep2Connector : NPathShape
    {
        public NStep2Connector()
        {
        }

        public NStep2Connector(bool firstHorizontal)
        {
        }
    }
}

namespace Nevron.Diagram.Shapes
{
    public enum BasicShapes
    {
        Rectangle,
        Ellipse
    }

    /// <summary>Makes the basic shapes that the program asks for.</summary>
    public class NBasicShapesFactory
    {
        public NBasicShapesFactory(NDrawingDocument document)
        {
        }

        public NShape CreateShape(BasicShapes shape)
        {
            var bounds = new NRectangleF(0, 0, 100, 100);
            return shape == BasicShapes.Ellipse ? (NShape)new NEllipseShape { Bounds = bounds } : new NRectangleShape(bounds);
        }
    }

    public class NTableCell
    {
        public NTableCell()
        {
            RowSpan = 1;
        }

        public string Text { get; set; }

        public int RowSpan { get; set; }

        public NStyle Style { get; set; }
    }

    /// <summary>A grid of text cells drawn as one shape.</summary>
    public class NTableShape : NShape
    {
        private NTableCell[,] _cells = new NTableCell[0, 0];

        public NMargins CellMargins { get; set; }

        public NMargins CellPadding { get; set; }

        public bool PreserveForm { get; set; }

        public bool ShowGrid { get; set; }

        public NTableCell this[int column, int row]
        {
            get { return _cells[column, row]; }
        }

        public void InitTable(int columns, int rows)
        {
            _cells = new NTableCell[columns, rows];
            for (var c = 0; c < columns; c++)
            {
                for (var r = 0; r < rows; r++)
                {
                    _cells[c, r] = new NTableCell();
                }
            }
        }
    }
}
