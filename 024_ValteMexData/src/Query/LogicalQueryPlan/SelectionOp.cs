namespace ValteMex.Data.Query.LogicalQueryPlan
{
  using System;
  using System.Diagnostics;

  using ValteMex.Data.SWQL.AST;

  /// <summary>
  /// Performs conditional filtering of input rows.
  /// </summary>
  internal class SelectionOp : Op
  {
    /// <summary>
    /// May stay null after construction; the XML dump calls Accept on it, so it must be set before
    /// a plan is dumped.
    /// </summary>
    private SwqlExpression condition;

    /// <summary>
    /// Initializes a new instance of the <see cref="SelectionOp"/> class.
    /// </summary>
    internal SelectionOp()
    {
    }

    #region Public Properties

    /// <summary>
    /// Gets or sets the condition.
    /// </summary>
    /// <value>The condition.</value>
    internal SwqlExpression Condition
    {
      get { return condition; }
      set { condition = value; }
    }

    #endregion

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

      // Dispatches to the visitor's SelectionOp overload; both arguments are checked first so a
      // null fails here and not inside the visitor.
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

      // Typed dispatch; returns whatever the visitor produces for this node.
      return visitor.Visit(this, node);
    }

    
  }
}
