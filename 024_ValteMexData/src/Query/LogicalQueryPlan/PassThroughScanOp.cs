/*
 * Plan operator for the leaf of a passthrough plan: it carries the statement to send, the provider
 * to send it to and the properties that statement selects. The constructor rejects null for all
 * three, and the Accept overrides hand visitors to their overloads for this type.
 */
using System;
using System.Diagnostics;

using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.LogicalQueryPlan
{   
    /// <summary>
    /// Represents an orign operator that is used to read from a data source that is marked as pass through.
    /// </summary>
    internal class PassThroughScanOp : Op
    {   
        private SelectStatement selectStatement;
        private IDataProvider provider;
        /// <summary>
        /// PassThroughQueryPlanGenerator fills this from the passthrough statement's select
        /// columns, in their order.
        /// </summary>
        private PropertyRef[] referencedProperties;

        internal PassThroughScanOp(SelectStatement selectStatement, IDataProvider provider, PropertyRef[] referencedProperties)
        {
            if (selectStatement == null)
            {
                throw new ArgumentNullException("selectStatement");
            }

            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            if (referencedProperties == null)
            {
                throw new ArgumentNullException("referencedProperties");
            }

            this.selectStatement = selectStatement;
            this.provider = provider;
            this.referencedProperties = referencedProperties;            
        }

        internal SelectStatement SelectStatement
        {
            get
            {
                return this.selectStatement;
            }
        }

        internal IDataProvider Provider
        {
            get
            {
                return this.provider;
            }
        }

        /// <summary>
        /// The array itself is returned, so changes made through this property are seen by the op.
        /// </summary>
        internal PropertyRef[] ReferencedProperties
        {
            get
            {
                return this.referencedProperties;
            }
        }

        #region Public methods

        /// <summary>
        /// With the static type PassThroughScanOp the Visit(PassThroughScanOp) overload runs; the
        /// base version would reach Visit(Op) and throw.
        /// </summary>
        [DebuggerStepThrough]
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
        /// Same dispatch for result-returning visitors; a null visitor or node throws before any
        /// visit.
        /// </summary>
        [DebuggerStepThrough]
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

        #endregion
    }
}
