using System;
using System.Diagnostics;
using ValteMex.Logging;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
  /// <summary>
  /// The right outer join op class.
  /// </summary>
  internal class RightOuterJoinOp : JoinOp
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RightOuterJoinOp"/> class.
    /// </summary>
    /// <param name="condition">The join condition.</param>
    internal RightOuterJoinOp(SwqlExpression condition)
      : base(condition)
    {
    }

    #endregion Constructors

    #region Visitors

    /// <summary>
    /// Accepts the specified visitor.
    /// </summary>
    /// <param name="visitor">The visitor.</param>
    [DebuggerStepThrough]
    internal override void Accept(OpVisitor visitor, Node node)
    {
      // Neither argument may be null; the op dispatches to the visitor's overload for right outer
      // joins.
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
    /// Accepts the specified visitor.
    /// </summary>
    /// <typeparam name="T">Type of the return value.</typeparam>
    /// <param name="visitor">The visitor.</param>
    /// <returns>A value of type T.</returns>
    [DebuggerStepThrough]
    internal override T Accept<T>(OpVisitorOfT<T> visitor, Node node)
    {
      // The typed form follows the same null checks and returns the visitor's result.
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

    #endregion Visitors
  }
}
