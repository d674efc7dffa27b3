using System.Collections.Generic;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    /// <summary>
    /// IncludeExpressions may be null; the duplicator treats null and empty differently.
    /// </summary>
    public abstract class SubscriptionQuery : Expression
    {
        public abstract SubscriptionType SubscriptionType { get; }

        /// <summary>
        /// Gets the include expressions.
        /// </summary>
        /// <value>The include expressions.</value>
        public IEnumerable<IncludeExpression> IncludeExpressions { get; protected set; }
    }
}
