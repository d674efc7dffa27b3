// Stands in for the Nevron document object model (Nevron.Dom): nodes, node lists, filters and node events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Nevron.GraphicsCore;

namespace Nevron.Dom
{
    public interface INNode
    {
        string Name { get; set; }

        INNode ParentNode { get; }
    }

    /// <summary>Selects the nodes that a predicate accepts.</summary>
    public class NFilter
    {
        private readonly Func<object, bool> _accepts;

        public NFilter(Func<object, bool> accepts)
        {
            _accepts = accepts;
        }

        public bool Filter(object node)
        {
            return _accepts(node);
        }
    }

    public class NNodeList : List<INNode>
    {
        public NNodeList()
        {
        }

        public NNodeList(System.Collections.IEnumerable nodes)
            : base(nodes.Cast<INNode>())
        {
        }

        public NNodeList Filter(NFilter filter)
        {
            return new NNodeList(filter == null ? this : this.Where(filter.Filter));
        }
    }

    public class NNodeEventArgs : EventArgs
    {
        public NNodeEventArgs(INNode node)
        {
            Node = node;
        }

        public INNode Node { get; private set; }
    }

    public class NNodeCancelEventArgs : NNodeEventArgs
    {
        public NNodeCancelEventArgs(INNode node)
            : base(node)
        {
        }

        public bool Cancel { get; set; }
    }

    public class NChildNodeCancelEventArgs : NNodeCancelEventArgs
    {
        public NChildNodeCancelEventArgs(INNode node, INNode child)
            : base(node)
        {
            Child = child;
        }

        public INNode Child { get; private set; }
    }

    public class NNodePropertyEventArgs : NNodeEventArgs
    {
        public NNodePropertyEventArgs(INNode node, string propertyName)
            : base(node)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }

    public class NNodeAttributePropertyEventArgs : NNodePropertyEventArgs
    {
        public NNodeAttributePropertyEventArgs(INNode node, string propertyName)
            : base(node, propertyName)
        {
        }
    }

    public class NNodeBoundsCancelEventArgs : NNodeCancelEventArgs
    {
        public NNodeBoundsCancelEventArgs(INNode node, NRectangleF newBounds)
            : base(node)
        {
            NewBounds = newBounds;
        }

        public NRectangleF NewBounds { get; private set; }
    }

    public class NNodeKeyEventArgs : NNodeEventArgs
    {
        public NNodeKeyEventArgs(INNode node, KeyEventArgs key)
            : base(node)
        {
            KeyCode = key.KeyCode;
            Control = key.Control;
        }

        public Keys KeyCode { get; private set; }

        public bool Control { get; private set; }
    }

    public delegate void NodeEventHandler(NNodeEventArgs args);

    public delegate void NodeCancelEventHandler(NNodeCancelEventArgs args);

    public delegate void ChildNodeCancelEventHandler(NChildNodeCancelEventArgs args);

    public delegate void NodePropertyEventHandler(NNodePropertyEventArgs args);

    public delegate void NodeAttributePropertyEventHandler(NNodeAttributePropertyEventArgs args);

    public delegate void NodeBoundsCancelEventHandler(NNodeBoundsCancelEventArgs args);
}
