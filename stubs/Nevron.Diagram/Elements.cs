// Stands in for the Nevron diagram document model (Nevron.Diagram): the elements, containers, ports,
// plugs and labels of a drawing document. It keeps what the program adds and reads back; it does no
// routing and no layout of its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Nevron.Dom;
using Nevron.GraphicsCore;

namespace Nevron.Diagram
{
    public enum CoordinateSystem
    {
        World,
        Container
    }

    public enum PortType
    {
        Outward,
        Inward,
        InwardAndOutward,
        Dynamic
    }

    public enum BridgeShape
    {
        None,
        Arc
    }

    public enum ShapeElementsMask
    {
        None,
        Text
    }

    public class NAbilities
    {
        public bool All
        {
            get { return MoveX && MoveY && ResizeX && ResizeY && Rotate && Select; }
            set { MoveX = MoveY = ResizeX = ResizeY = Rotate = Select = ChangeAspectRatio = ChangeStartPoint = ChangeEndPoint = InplaceEdit = value; }
        }

        public bool MoveX { get; set; }

        public bool MoveY { get; set; }

        public bool ResizeX { get; set; }

        public bool ResizeY { get; set; }

        public bool Rotate { get; set; }

        public bool Select { get; set; }

        public bool ChangeAspectRatio { get; set; }

        public bool ChangeStartPoint { get; set; }

        public bool ChangeEndPoint { get; set; }

        public bool InplaceEdit { get; set; }
    }

    public class NBridgeStyle : NStyleBase
    {
        public NBridgeStyle()
        {
        }

        public NBridgeStyle(BridgeShape shape, NSizeL size)
        {
            Shape = shape;
            Size = size;
        }

        public BridgeShape Shape { get; set; }

        public NSizeL Size { get; set; }
    }

    public class NInteractionStyle : NStyleBase
    {
        public bool ShapePlugs { get; set; }
    }

    public class NFrameStyle : NStyleBase
    {
        public bool Visible { get; set; }
    }

    public class NBackgroundStyle : NStyleBase
    {
        public NBackgroundStyle()
        {
            FrameStyle = new NFrameStyle();
        }

        public NFillStyle FillStyle { get; set; }

        public NFrameStyle FrameStyle { get; set; }

        public override object Clone()
        {
            var clone = (NBackgroundStyle)base.Clone();
            clone.FillStyle = FillStyle == null ? null : (NFillStyle)FillStyle.Clone();
            return clone;
        }
    }

    public class NStyle : NStyleBase
    {
        public NStrokeStyle StrokeStyle { get; set; }

        public NFillStyle FillStyle { get; set; }

        public NTextStyle TextStyle { get; set; }

        public NShadowStyle ShadowStyle { get; set; }

        public NBridgeStyle BridgeStyle { get; set; }

        public NArrowheadStyle StartArrowheadStyle { get; set; }

        public NArrowheadStyle EndArrowheadStyle { get; set; }
    }

    /// <summary>An element of a drawing: it has a name, an id, a tag and a parent.</summary>
    public abstract class NDiagramElement : INNode, ICloneable
    {
        private static int _lastId;

        protected NDiagramElement()
        {
            Id = ++_lastId;
            UniqueId = Guid.NewGuid();
            Visible = true;
        }

        public event NodePropertyEventHandler PropertyChanged;

        public string Name { get; set; }

        public int Id { get; private set; }

        public Guid UniqueId { get; set; }

        public object Tag { get; set; }

        public bool Visible { get; set; }

        public INNode ParentNode { get; internal set; }

        /// <summary>The drawing document that holds this element, through its parents.</summary>
        public NDrawingDocument Document
        {
            get
            {
                INNode node = this;
                while (node != null && !(node is NDrawingDocument))
                {
                    node = node.ParentNode;
                }

                return node as NDrawingDocument;
            }
        }

        public virtual object Clone()
        {
            var clone = (NDiagramElement)MemberwiseClone();
            clone.Id = ++_lastId;
            clone.UniqueId = Guid.NewGuid();
            clone.ParentNode = null;
            clone.PropertyChanged = null;
            return clone;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            var document = Document;
            if (document != null)
            {
                document.HistoryService.Record(this, propertyName);
            }

            if (PropertyChanged != null)
            {
                PropertyChanged(new NNodePropertyEventArgs(this, propertyName));
            }
        }
    }

    /// <summary>An element that holds child nodes in order (layers, ports, labels, style sheets).</summary>
    public class NNodeCollection : NDiagramElement
    {
        private List<INNode> _children = new List<INNode>();

        public virtual void AddChild(INNode child)
        {
            _children.Add(child);
            SetParent(child, this);
        }

        public bool CanRemoveChild(INNode child)
        {
            return _children.Contains(child);
        }

        public bool IsChild(INNode node)
        {
            return _children.Contains(node);
        }

        public void RemoveChild(INNode child)
        {
            var document = Document;
            if (document != null && !document.EventSinkService.OnNodeRemoving(this, child))
            {
                return;
            }

            if (_children.Remove(child))
            {
                SetParent(child, null);
            }
        }

        public void RemoveAllChildren()
        {
            foreach (var child in _children.ToList())
            {
                RemoveChild(child);
            }
        }

        public NNodeList Children()
        {
            return new NNodeList(_children);
        }

        public NNodeList Children(NFilter filter)
        {
            return new NNodeList(_children).Filter(filter);
        }

        public INNode GetChildAt(int index)
        {
            return _children[index];
        }

        public INNode GetChildByName(string name)
        {
            return _children.FirstOrDefault(c => c.Name == name);
        }

        public override object Clone()
        {
            var clone = (NNodeCollection)base.Clone();
            clone._children = new List<INNode>();
            foreach (var child in _children)
            {
                var copy = child is ICloneable ? (INNode)((ICloneable)child).Clone() : child;
                clone.AddChild(copy);
            }

            return clone;
        }

        internal void MoveChild(INNode child, bool toFront)
        {
            if (_children.Remove(child))
            {
                if (toFront)
                {
                    _children.Add(child);
                }
                else
                {
                    _children.Insert(0, child);
                }
            }
        }

        internal int IndexOf(INNode child)
        {
            return _children.IndexOf(child);
        }

        internal void SetIndex(INNode child, int index)
        {
            if (_children.Remove(child))
            {
                _children.Insert(Math.Max(0, Math.Min(index, _children.Count)), child);
            }
        }

        private static void SetParent(INNode child, INNode parent)
        {
            var element = child as NDiagramElement;
            if (element != null)
            {
                element.ParentNode = parent;
            }
        }
    }

    public class NLayer : NNodeCollection
    {
    }

    public class NStyleSheet : NDiagramElement
    {
        public NStyle Style { get; set; } = new NStyle();
    }

    public class NStyleSheetCollection : NNodeCollection
    {
    }

    public class NPortCollection : NNodeCollection
    {
        public NPortCollection()
        {
            Visible = true;
        }

        public Guid DefaultInwardPortUniqueId { get; set; }

        public object GetAttributeByName(string name)
        {
            return GetChildByName(name);
        }

        public NPort DefaultInwardPort
        {
            get
            {
                var ports = Children().OfType<NPort>().ToList();
                return ports.FirstOrDefault(p => p.UniqueId == DefaultInwardPortUniqueId) ?? ports.FirstOrDefault();
            }
        }
    }

    public class NLabelCollection : NNodeCollection, IEnumerable<NLabel>
    {
        public IEnumerator<NLabel> GetEnumerator()
        {
            return Children().OfType<NLabel>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class NPort : NDiagramElement
    {
        public PortType Type { get; set; }

        public NContentAlignment Alignment { get; set; }

        public NSizeF Offset { get; set; }

        /// <summary>The shape whose ports hold this port.</summary>
        public NShape Shape
        {
            get { return ParentNode == null ? null : ((NDiagramElement)ParentNode).ParentNode as NShape; }
        }

        /// <summary>The plugs of the document's connectors that are joined to this port.</summary>
        public NNodeList Plugs
        {
            get
            {
                var layer = Shape == null ? null : Shape.ParentNode as NNodeCollection;
                if (layer == null)
                {
                    return new NNodeList();
                }

                var paths = layer.Children().OfType<NPathShape>().ToList();
                return new NNodeList(paths.Select(p => (NConnectionPoint)p.StartPlug)
                    .Concat(paths.Select(p => (NConnectionPoint)p.EndPlug))
                    .Where(plug => plug.InwardPort == this));
            }
        }

        /// <summary>Where plugs join: the shape's center moved by the offset.</summary>
        public NPointF Location
        {
            get
            {
                var shape = Shape;
                return shape == null
                    ? new NPointF(Offset.Width, Offset.Height)
                    : new NPointF(shape.Center.X + Offset.Width, shape.Center.Y + Offset.Height);
            }
        }
    }

    public class NBoundsPort : NPort
    {
    }

    /// <summary>The end of a connector; it is joined to a port of another shape.</summary>
    public class NConnectionPoint : NDiagramElement
    {
        public NPort InwardPort { get; private set; }

        /// <summary>The connector that this plug ends.</summary>
        public NShape Shape
        {
            get { return ParentNode as NShape; }
        }

        public void Connect(NPort port)
        {
            InwardPort = port;
        }

        public void Disconnect()
        {
            InwardPort = null;
        }
    }

    public class NStartPlug : NConnectionPoint
    {
    }

    public class NEndPlug : NConnectionPoint
    {
    }

    public class NLabel : NDiagramElement
    {
        public string Text { get; set; }

        public NStyle Style { get; set; }
    }

    public class NLogicalLineLabel : NLabel
    {
        public NLogicalLineLabel(string text, Guid anchorUniqueId, float percentPosition, bool useLineOrientation, bool flipTextUpsideDown)
        {
            Text = text;
            PercentPosition = percentPosition;
            UseLineOrientation = useLineOrientation;
        }

        public float PercentPosition { get; set; }

        public bool UseLineOrientation { get; set; }
    }
}
