// Stands in for the Nevron drawing document (Nevron.Diagram): the document with its layer, style sheets
// and background, the event sink that tells the program about node changes, the history service that
// keeps transactions, and the measurement unit conversions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Nevron.Collections;
using Nevron.Dom;
using Nevron.GraphicsCore;

namespace Nevron.Diagram
{
    public enum AutoBoundsMode
    {
        None,
        AutoSizeToContent,
        Scale
    }

    public delegate void NodeKeyEventHandler(NNodeKeyEventArgs args);

    /// <summary>Resource names of the library.</summary>
    public static class NDR
    {
        public const string NameConnectorsStyleSheet = "Connectors";
    }

    /// <summary>The serialized design-time state of a document or view; the stand-in keeps none.</summary>
    [Serializable]
    public class NBinaryState
    {
    }

    public class NDocument : NNodeCollection
    {
    }

    /// <summary>A view that shows a document.</summary>
    public interface INView
    {
        float ScaleX { get; }

        float ScaleY { get; }
    }

    public class NMeasurementUnitConverter
    {
        private const float PixelsPerInch = 96f;

        public NSizeF ConvertSize(NGraphicsUnit from, NGraphicsUnit to, NSizeF size)
        {
            var factor = Factor(from, to);
            return new NSizeF(size.Width * factor, size.Height * factor);
        }

        public NPointF ConvertPoint(NGraphicsUnit from, NGraphicsUnit to, NPointF point)
        {
            var factor = Factor(from, to);
            return new NPointF(point.X * factor, point.Y * factor);
        }

        private static float Factor(NGraphicsUnit from, NGraphicsUnit to)
        {
            if (from == to)
            {
                return 1;
            }

            return from == NGraphicsUnit.Pixel ? 1 / PixelsPerInch : PixelsPerInch;
        }
    }

    public class NOperation
    {
        public string Description { get; set; }
    }

    public class NElementPropertyChangeOperation : NOperation
    {
        public NElementPropertyChangeOperation(NDiagramElement element, string propertyName)
        {
            Element = element;
            Description = propertyName;
        }

        public NDiagramElement Element { get; private set; }
    }

    public class NTransaction : NOperation
    {
        public NTransaction(string description)
        {
            Description = description;
            Operations = new List<NOperation>();
        }

        public List<NOperation> Operations { get; private set; }
    }

    public class NTransactionStack : NList
    {
        public new NTransaction this[int index]
        {
            get { return (NTransaction)base[index]; }
        }
    }

    public enum HistoryServiceStatus
    {
        Idle,
        InTransaction,
        Paused,
        Undoing,
        Redoing
    }

    /// <summary>Keeps transactions on an undo and a redo stack; the program's own commands undo the work.</summary>
    public class NElementHistoryService
    {
        private readonly Stack<NTransaction> _open = new Stack<NTransaction>();
        private int _paused;

        public NElementHistoryService()
        {
            UndoStack = new NTransactionStack();
            RedoStack = new NTransactionStack();
        }

        public event EventHandler TransactionCommited;

        public NTransactionStack UndoStack { get; private set; }

        public NTransactionStack RedoStack { get; private set; }

        public HistoryServiceStatus Status
        {
            get
            {
                return _paused > 0 ? HistoryServiceStatus.Paused
                    : _open.Count > 0 ? HistoryServiceStatus.InTransaction : HistoryServiceStatus.Idle;
            }
        }

        public void StartTransaction(string description)
        {
            _open.Push(new NTransaction(description));
        }

        public void Commit()
        {
            if (_open.Count == 0)
            {
                return;
            }

            var transaction = _open.Pop();
            if (_open.Count > 0)
            {
                _open.Peek().Operations.Add(transaction);
                return;
            }

            UndoStack.Add(transaction);
            RedoStack.Clear();
            if (TransactionCommited != null)
            {
                TransactionCommited(this, EventArgs.Empty);
            }
        }

        public void Rollback()
        {
            if (_open.Count > 0)
            {
                _open.Pop();
            }
        }

        public void AbortTransaction()
        {
            Rollback();
        }

        public void Undo()
        {
            Move(UndoStack, RedoStack);
        }

        public void Redo()
        {
            Move(RedoStack, UndoStack);
        }

        public bool CanUndo()
        {
            return UndoStack.Count > 0;
        }

        /// <summary>Drops every transaction, open or kept.</summary>
        public void Restart()
        {
            _open.Clear();
            UndoStack.Clear();
            RedoStack.Clear();
            _paused = 0;
        }

        public void Pause()
        {
            _paused++;
        }

        public void Resume()
        {
            if (_paused > 0)
            {
                _paused--;
            }
        }

        internal void Record(NDiagramElement element, string propertyName)
        {
            if (_paused == 0 && _open.Count > 0)
            {
                _open.Peek().Operations.Add(new NElementPropertyChangeOperation(element, propertyName));
            }
        }

        private static void Move(NTransactionStack from, NTransactionStack to)
        {
            if (from.Count > 0)
            {
                var transaction = from[from.Count - 1];
                from.RemoveAt(from.Count - 1);
                to.Add(transaction);
            }
        }
    }

    public class NDocumentHistoryService : NElementHistoryService
    {
    }

    /// <summary>Raises the node events of a document and of the views that show it.</summary>
    public class NEventSinkService
    {
        public event NodeViewEventHandler NodeDoubleClick;

        public event NodeDragEventHandler NodeDragOver;

        public event NodeMouseEventHandler NodeMouseDown;

        public event NodeMouseEventHandler NodeMouseUp;

        public event NodeViewEventHandler NodeMouseEnter;

        public event ChildNodeCancelEventHandler NodeRemoving;

        public event NodeEventHandler NodeBoundsChanged;

        public event NodeBoundsCancelEventHandler NodeBoundsChanging;

        public event NodeEventHandler NodeTransformChanged;

        public event NodeCancelEventHandler NodeSelecting;

        public event NodeCancelEventHandler NodeDeselecting;

        public event EventHandler MultiSelectionEnded;

        public bool OnNodeRemoving(INNode parent, INNode child)
        {
            var args = new NChildNodeCancelEventArgs(parent, child);
            if (NodeRemoving != null)
            {
                NodeRemoving(args);
            }

            return !args.Cancel;
        }

        public bool OnNodeBoundsChanging(INNode node, NRectangleF newBounds)
        {
            var args = new NNodeBoundsCancelEventArgs(node, newBounds);
            if (NodeBoundsChanging != null)
            {
                NodeBoundsChanging(args);
            }

            return !args.Cancel;
        }

        public void OnNodeBoundsChanged(INNode node)
        {
            if (NodeBoundsChanged != null)
            {
                NodeBoundsChanged(new NNodeEventArgs(node));
            }
        }

        public void OnNodeTransformChanged(INNode node)
        {
            if (NodeTransformChanged != null)
            {
                NodeTransformChanged(new NNodeEventArgs(node));
            }
        }

        public bool OnNodeSelecting(INNode node, bool select)
        {
            var args = new NNodeCancelEventArgs(node);
            var handler = select ? NodeSelecting : NodeDeselecting;
            if (handler != null)
            {
                handler(args);
            }

            return !args.Cancel;
        }

        public void OnMultiSelectionEnded(object sender)
        {
            if (MultiSelectionEnded != null)
            {
                MultiSelectionEnded(sender, EventArgs.Empty);
            }
        }

        public void OnNodeMouseEnter(INNode node)
        {
            if (NodeMouseEnter != null)
            {
                NodeMouseEnter(new NNodeViewEventArgs(node));
            }
        }

        public void OnNodeMouseDown(INNode node, MouseButtons button)
        {
            if (NodeMouseDown != null)
            {
                NodeMouseDown(new NNodeMouseEventArgs(node, button));
            }
        }

        public void OnNodeMouseUp(INNode node, MouseButtons button)
        {
            if (NodeMouseUp != null)
            {
                NodeMouseUp(new NNodeMouseEventArgs(node, button));
            }
        }

        public void OnNodeDoubleClick(INNode node)
        {
            if (NodeDoubleClick != null)
            {
                NodeDoubleClick(new NNodeViewEventArgs(node));
            }
        }

        public bool OnNodeDragOver(INNode node)
        {
            var args = new NNodeDragEventArgs(node);
            if (NodeDragOver != null)
            {
                NodeDragOver(args);
            }

            return args.Handled;
        }
    }

    /// <summary>The drawing: one layer of shapes and connectors, style sheets and a background.</summary>
    public class NDrawingDocument : NDocument
    {
        private readonly List<INView> _views = new List<INView>();
        private NRectangleF _bounds = new NRectangleF(0, 0, 800, 600);

        public NDrawingDocument()
        {
            ActiveLayer = new NLayer { ParentNode = this };
            StyleSheets = new NStyleSheetCollection { ParentNode = this };
            BackgroundStyle = new NBackgroundStyle();
            HistoryService = new NDocumentHistoryService();
            EventSinkService = new NEventSinkService();
            MeasurementUnit = NGraphicsUnit.Pixel;
            MeasurementUnitConverter = new NMeasurementUnitConverter();
            Resolution = 96;
        }

        public event NodeAttributePropertyEventHandler AttributePropertyChanged;

        public event NodeKeyEventHandler KeyDown;

        public NLayer ActiveLayer { get; private set; }

        public NStyleSheetCollection StyleSheets { get; private set; }

        public NBackgroundStyle BackgroundStyle { get; set; }

        public NDocumentHistoryService HistoryService { get; private set; }

        public NEventSinkService EventSinkService { get; private set; }

        public NBinaryState DesignTimeState { get; set; }

        public AutoBoundsMode AutoBoundsMode { get; set; }

        public NGraphicsUnit MeasurementUnit { get; set; }

        public NMeasurementUnitConverter MeasurementUnitConverter { get; private set; }

        public float Resolution { get; set; }

        public NRectangleF Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        public float Width
        {
            get { return _bounds.Width; }
            set { _bounds = new NRectangleF(_bounds.X, _bounds.Y, value, _bounds.Height); }
        }

        public float Height
        {
            get { return _bounds.Height; }
            set { _bounds = new NRectangleF(_bounds.X, _bounds.Y, _bounds.Width, value); }
        }

        public NPointF Center
        {
            get { return _bounds.Center; }
            set { _bounds = new NRectangleF(value.X - _bounds.Width / 2, value.Y - _bounds.Height / 2, _bounds.Width, _bounds.Height); }
        }

        public INView[] Views
        {
            get { return _views.ToArray(); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void AddView(INView view)
        {
            if (!_views.Contains(view))
            {
                _views.Add(view);
            }
        }

        public void RemoveView(INView view)
        {
            _views.Remove(view);
        }

        public void RefreshAllViews()
        {
            foreach (var control in _views.OfType<Control>())
            {
                control.Invalidate();
            }
        }

        /// <summary>Sets the bounds around the shapes, at least the given size, with the margins.</summary>
        public void SizeToContent(NSizeF minSize, NMargins margins)
        {
            SizeToContent(ActiveLayer.Children().OfType<NShape>().Where(s => !(s is NPathShape)).ToList(), minSize, margins);
        }

        /// <summary>Sets the bounds around the shapes the filter passes, at least the given size, with the margins.</summary>
        public void SizeToContent(NSizeF sizeConstraint, NMargins sizeMargins, NFilter filter)
        {
            SizeToContent(ActiveLayer.Children(filter).OfType<NShape>().ToList(), sizeConstraint, sizeMargins);
        }

        private void SizeToContent(List<NShape> shapes, NSizeF minSize, NMargins margins)
        {
            if (shapes.Count == 0)
            {
                _bounds = new NRectangleF(0, 0, minSize.Width, minSize.Height);
                return;
            }

            var content = shapes.Select(s => s.Bounds).Aggregate((a, b) => a.Union(b));
            _bounds = new NRectangleF(
                content.X - margins.Left,
                content.Y - margins.Top,
                Math.Max(minSize.Width, content.Width + margins.Left + margins.Right),
                Math.Max(minSize.Height, content.Height + margins.Top + margins.Bottom));
        }

        public void OnKeyDown(KeyEventArgs key)
        {
            if (KeyDown != null)
            {
                KeyDown(new NNodeKeyEventArgs(this, key));
            }
        }
    }
}

namespace Nevron.Diagram.Filters
{
    /// <summary>The filters the program selects children by.</summary>
    public static class NFilters
    {
        public static readonly NFilter Shape2D = new NFilter(n => n is NShape && !(n is NPathShape));
        public static readonly NFilter Shape1D = new NFilter(n => n is NPathShape);
        public static readonly NFilter GraphEdge = new NFilter(n => n is NPathShape);
        public static readonly NFilter TypeNShape = new NFilter(n => n is NShape);
        public static readonly NFilter TypeNPort = new NFilter(n => n is NPort);
        public static readonly NFilter TypeNLabel = new NFilter(n => n is NLabel);
    }
}
