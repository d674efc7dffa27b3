/*
 * Logical plan node that asks for query results to be returned as XML in one chosen format. The
 * format is fixed at construction and read by plan visitors. Both Accept methods check for null
 * arguments and then hand the call to the visitor's overload for this node type.
 */
namespace ValteMex.Data.Query.LogicalQueryPlan
{
    using System;
    using ValteMex.Data.IXROTRA.AST ;

    internal class XmlReturnOp : Op
    {
        private XmlReturnFormat format;

        public XmlReturnOp(XmlReturnFormat format)
        {
            this.format = format;
        }

        public XmlReturnFormat Format
        {
            get { return format; }
        }


        /// <summary>
        /// Throws ArgumentNullException before dispatch if the visitor or the node is null.
        /// </summary>
        internal override void Accept(OpVisitor visitor, Node node)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            visitor.Visit(this, node);
        }

        /// <summary>
        /// Same checks as the void form, but returns whatever the typed visitor produces.
        /// </summary>
        internal override T Accept<T>(OpVisitorOfT<T> visitor, Node node)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            return visitor.Visit(this, node);
        }
    }
}
