namespace ValteMex.Data.Query.LogicalQueryPlan
{
  using System;
  using System.Diagnostics;

  using ValteMex.Data.Utility;

  /// <summary>
  /// Group Op holding the name of the inner query
  /// </summary>
  internal class SubqueryOp : Op
  {
    private readonly string name;

    internal SubqueryOp(string name)
    {
      // A null or empty name is rejected, because the name identifies the inner query and is
      // written out as the "name" attribute in XML dumps.
      ArgumentCheck.NotNullOrEmpty(name, nameof(name));

      this.name = name;
    }

    #region Public Properties

    internal string Name
    {
      get
      {
        return this.name;
      }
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

      // Dispatches to the visitor's SubqueryOp overload.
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

      // Typed dispatch to the SubqueryOp overload.
      return visitor.Visit(this, node);
    }
  }

}
