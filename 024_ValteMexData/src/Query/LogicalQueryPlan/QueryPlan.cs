using System;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    using ValteMex.Data.SWQL;
    using ValteMex.Data.SWQL.AST;

    /// <summary>
    /// Represents a query execution plan. The plan has logical operators at each node that
    /// are further processed to create physical operator tree along with execution methods to
    /// compute the query result.
    /// </summary>
    internal class QueryPlan
    {
        private readonly Node root;
        private readonly bool shouldBeOptimized;
        private readonly XmlReturnFormat returnFormat;

        /// <summary>
        /// Initializes a new instance of the QueryPlan class.
        /// </summary>
        /// <param name="root">The root of the query execution plan.</param>
        internal QueryPlan(Node root, bool shouldBeOptimized, XmlReturnFormat returnFormat)
        {
            if (root == null)
            {
                throw new ArgumentNullException("root");
            }

            this.root = root;
            this.shouldBeOptimized = shouldBeOptimized;
            this.returnFormat = returnFormat;
        }

        /// <summary>
        /// Gets the root of the query execution plan.
        /// </summary>
        internal Node Root
        {
            get
            {
                return this.root;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the plan should undergo optimization or not.
        /// </summary>
        internal bool ShouldBeOptimized
        {
            // When false, the plan is meant to run as built, as with passthrough plans whose shape
            // must stay a projection over a single scan.
            get
            {
                return this.shouldBeOptimized;
            }
        }

        /// <summary>
        /// Gets the output form of results returned by the query.
        /// </summary>
        internal XmlReturnFormat ReturnFormat
        {
            // Stays at the enum's default value when the query has no XML return clause.
            get
            {
                return this.returnFormat;
            }
        }
    }
}
