// Stands in for the Nevron diagram view events (Nevron.Diagram): the node events that views raise.
using System.Windows.Forms;
using Nevron.Dom;

namespace Nevron.Diagram
{
    public class NNodeViewEventArgs : NNodeEventArgs
    {
        public NNodeViewEventArgs(INNode node)
            : base(node)
        {
        }

        public bool Handled { get; set; }

        public INNode HitNode
        {
            get { return Node; }
        }
    }

    public class NNodeMouseEventArgs : NNodeViewEventArgs
    {
        public NNodeMouseEventArgs(INNode node, MouseButtons button)
            : base(node)
        {
            Button = button;
        }

        public MouseButtons Button { get; private set; }
    }

    public class NNodeDragEventArgs : NNodeViewEventArgs
    {
        public NNodeDragEventArgs(INNode node)
            : base(node)
        {
        }

        public bool Processed { get; set; }
    }

    public delegate void NodeViewEventHandler(NNodeViewEventArgs args);

    public delegate void NodeMouseEventHandler(NNodeMouseEventArgs args);

    public delegate void NodeDragEventHandler(NNodeDragEventArgs args);
}
