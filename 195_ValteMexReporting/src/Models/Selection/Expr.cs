using System;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Selection
{
    /// <summary>
    /// Tree structure expressing operation for evaluation. Node type describes what is the operation,
    /// for example, or/and/not/comparison
    /// </summary>
    [DataContract]
    public class Expr
    {
        [DataMember]
        public ExprType NodeType { get; set; }

        [DataMember]
        public string Value { get; set; }

        /// <summary>
        /// Null means a leaf; an empty array also yields no children, but Visit and the indexer
        /// treat it differently from null.
        /// </summary>
        [DataMember]
        public Expr[] Child { get; set; } // null == no children

        /// <summary>
        /// The check lets childIndex equal Length through, so that index falls through to the
        /// array's own out-of-range error.
        /// </summary>
        public Expr this[int childIndex]
        {
            get {
                if (this.Child == null || this.Child.Length < childIndex)
                    throw new IndexOutOfRangeException("No child available");
                return this.Child[childIndex];
            }
        }

        public Expr() { }
        public Expr(ExprType type, string value, params Expr[] child)
        {
            NodeType = type;
            Value = value;
            Child = child;
        }

        /// <summary>
        /// Apply delegate for every member of tree structure
        /// </summary>
        public void Visit(Action<Expr> visit)
        {
            // Pre-order walk: the parent is visited before its children, left to right; recursion
            // depth equals tree depth.
            visit(this);
            if (Child != null)
                foreach (Expr e in Child)
                    e.Visit(visit);
        }
    }
}
