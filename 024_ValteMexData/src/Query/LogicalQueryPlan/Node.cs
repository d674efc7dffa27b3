/*
 * Builds the mutable tree of a query plan: each node holds one operator, an ordered list of
 * children and a link to its parent. The add, insert, replace, remove and clear methods update the
 * parent link together with the child list, so code walking upward stays in step; assigning Parent
 * or Op directly bypasses that.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    /// <summary>
    /// A node is an element of a <see cref="QueryPlan"/>. It contains an <see cref="Op"/> object and child nodes, 
    /// if they exist.
    /// </summary>  
    internal class Node
    {
        private Node parent;

        private Op op;

        private List<Node> children = new List<Node>();

        internal Node(Op op)
        {
            if (op == null) 
                throw new ArgumentNullException("op");

            this.op = op;
        }

        /// <summary>
        /// The child is not removed from any earlier parent, so adding a node that is still
        /// attached elsewhere lists it under both.
        /// </summary>
        internal void AddChild(Node child)
        {
            children.Add(child);
            child.Parent = this;
        }

        /// <summary>
        /// Parent is cleared even when the child was not in the list.
        /// </summary>
        internal void RemoveChild(Node child)
        {
            children.Remove(child);
            child.Parent = null;
        }

        internal void InsertChild(int index, Node child)
        {
            children.Insert(index, child);
            child.Parent = this;
        }

        internal void ReplaceChild(int index, Node child)
        {
           // The displaced child loses its parent link before its slot is overwritten; an
           // out-of-range index throws.
           children[index].Parent = null;
           children[index] = child;
           child.Parent = this;
        }

        internal void ReplaceChild(Node child, Node replacement)
        {
            // If child is absent, IndexOf gives -1 and the indexer throws
            // ArgumentOutOfRangeException.
            ReplaceChild(children.IndexOf(child), replacement);
        }

        internal void AddChildren(IEnumerable<Node> children)
        {
            foreach (Node child in children)
            {
                AddChild(child);
            }
        }

        internal void ClearChildren()
        {
            children.ForEach(child => child.Parent = null);
            children.Clear();
        }

        internal ReadOnlyCollection<Node> Children
        {
            // Callers get a read-only view over the live list, so it reflects later changes but
            // cannot be edited through it.
            get { return children.AsReadOnly(); }
        }

        internal Node Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        internal Op Op
        {
            get { return op; }
            set { op = value; }
        }
    }
}
