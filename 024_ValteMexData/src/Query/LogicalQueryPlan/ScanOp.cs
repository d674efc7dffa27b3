namespace ValteMex.Data.Query.LogicalQueryPlan
{
  using System;
  using System.Diagnostics;
  using System.Linq; 
  
  using ValteMex.Data.SWQL.AST;


  /// <summary>
  /// Reads the contents of a relation from a table (EntityRef).
  /// </summary>
  internal class ScanOp : Op
  {
    private EntityRef entityRef;

    /// <summary>
    /// Initializes a new instance of the <see cref="ScanOp"/> class.
    /// </summary>
    /// <param name="entityRef">The <see cref="EntityRef"/>.</param>
    /// <exception cref="ArgumentNullException">An argument is null.</exception>
    internal ScanOp(EntityRef entityRef)
    {
      if (entityRef == null)
      {
        throw new ArgumentNullException(nameof(entityRef));
      }
      // Outputs are added after the null check, so they always mirror the columns of a non-null
      // entity, in the order the entity lists them.
      this.entityRef = entityRef;

      // Each column becomes a ColumnVarRef named "parentAlias.columnAlias", so the scan exposes
      // every column of the entity as an output.
      foreach (var column in entityRef.Columns)
      {
        Outputs.Add(VarRefFactory.MakeColumnVarRef(column));
      }
    }

    /// <summary>
    /// Gets the <see cref="EntityRef"/>.
    /// </summary>
    /// <value>The table.</value>
    internal EntityRef EntityRef
    {
      get { return entityRef; }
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

      // Double dispatch: the visitor picks its ScanOp overload, which is why each Op repeats this
      // method instead of inheriting it.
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

      // Same dispatch as the void form, but the visitor returns a value, for example a rewritten
      // Node.
      return visitor.Visit(this, node);
    }


  }
}
