namespace ValteMex.Data.Query.LogicalQueryPlan
{
  using System;
  using System.Diagnostics;

  /// <summary>
  /// Outputs all rows from child 1 followed by all rows from child 2.
  /// </summary>
  internal class UnionOp : Op
  {
    /// <summary>
    /// Holds no state of its own; the inputs are the node's children, which ProjectionRemover may
    /// replace.
    /// </summary>
    internal UnionOp()
    {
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

      // Dispatches to the visitor's UnionOp overload.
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

      // Typed dispatch; ProjectionRemover relies on this to rewrite the children of a union.
      return visitor.Visit(this, node);
    }

    
  }
}
