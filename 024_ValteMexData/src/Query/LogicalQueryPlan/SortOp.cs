namespace ValteMex.Data.Query.LogicalQueryPlan
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;

  using ValteMex.Data.SWQL.AST;

  /// <summary>
  /// Reads in all rows from its child and outputs them in a sorted order.
  /// </summary>
  internal class SortOp : Op
  {
    /// <summary>
    /// Keys apply in list order: the first key is the primary sort and later keys only break ties.
    /// </summary>
    private List<SortKey> sortKeys;

    /// <summary>
    /// Initializes a new instance of the <see cref="SortOp"/> class.
    /// </summary>
    /// <param name="sortKeys">The sort keys.</param>
    /// <exception cref="ArgumentNullException">An argument is null.</exception>
    internal SortOp(List<SortKey> sortKeys)
    {
      if (sortKeys == null)
      {
        throw new ArgumentNullException(nameof(sortKeys));
      }
      // The caller's list is stored as is, not copied, so later changes to it change this op. An
      // empty list is accepted.
      this.sortKeys = sortKeys;
    }

    /// <summary>
    /// Gets the sort columns.
    /// </summary>
    /// <value>The sort columns.</value>
    internal List<SortKey> SortKeys
    {
      get { return sortKeys; }
    }

    /// <summary>
    /// Accepts the specified visitor.
    /// </summary>
    /// <param name="visitor">The visitor.</param>
    /// <param name="node">The node.</param>
    /// <exception cref="ArgumentNullException">An argument is null.</exception>
    [DebuggerStepThrough]
    internal override void Accept(OpVisitor visitor, Node node)
    {
      if (visitor == null)
      {
        throw new ArgumentNullException(nameof(visitor));
      }
      if (node == null)
      {
        throw new ArgumentNullException(nameof(node));
      }

      // Dispatches to the visitor's SortOp overload after both arguments are checked.
      visitor.Visit(this, node);
    }

    /// <summary>
    /// Accepts the specified visitor.
    /// </summary>
    /// <param name="visitor">The visitor.</param>
    /// <param name="node">The node.</param>
    /// <returns>Returns an instance of type <typeparamref name="T" />.</returns>
    /// <exception cref="ArgumentNullException">An argument is null.</exception>
    [DebuggerStepThrough]
    internal override T Accept<T>(OpVisitorOfT<T> visitor, Node node)
    {
      if (visitor == null)
      {
        throw new ArgumentNullException(nameof(visitor));
      }
      if (node == null)
      {
        throw new ArgumentNullException(nameof(node));
      }

      // Typed dispatch to the SortOp overload.
      return visitor.Visit(this, node);
    }

    
  }
}
