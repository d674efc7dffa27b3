namespace ValteMex.Data.Query.LogicalQueryPlan
{
  using System;
  using System.Linq;
  
  using ValteMex.Data.SWQL;
  using ValteMex.Data.Utility;
  
  /// <summary>
  /// Abstract class used to describe the output rows from an Op.
  /// </summary>
  /// <remarks>Used in place of IExpressions for most of the query plan operators because we want to
  /// defer resolution of the types until code generation.
  /// </remarks>
  internal abstract class VarRef
  {
    private readonly VarRefKind kind;
    private readonly TypeInformation typeInformation;
    private readonly QualifiedName name;
    /// <summary>
    /// The only mutable field; the factories copy it onto renamed VarRefs after construction.
    /// </summary>
    private XmlPath xmlPath;
    private readonly IPropertyReference propertyRef;
    
    /// <summary>
    /// Constructor for VarRef
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="kind">The VarRefKind.</param>
    /// <param name="typeInformation">The SWQL type of the expression.</param>
    /// <param name="propertyRef">A reference to the property in the original query.</param>
    protected VarRef(QualifiedName name, VarRefKind kind, TypeInformation typeInformation, IPropertyReference propertyRef)
    {
      ArgumentCheck.NotNull(name, nameof(name));
      // The name must have exactly two parts, relation and output; OutputName and RelationName
      // index [1] and [0] and depend on this.
      ArgumentCheck.Equals(name.Length, 2, "name.Length");

      this.name = name;
      this.kind = kind;
      this.typeInformation = typeInformation;
      this.propertyRef = propertyRef;
    }

    /// <summary>
    /// Gets the property reference.
    /// </summary>
    /// <value>The reference to the property in the original query.</value>
    public IPropertyReference PropertyRef
    {
      get { return this.propertyRef; }
    }

    /// <summary>
    /// Gets the kind.
    /// </summary>
    /// <value>The kind.</value>
    internal VarRefKind Kind
    {
      get { return this.kind; }
    }

    /// <summary>
    /// Gets the type of the SWQL.
    /// </summary>
    /// <value>The type of the SWQL.</value>
    public TypeInformation TypeInformation
    {
      get { return this.typeInformation; }
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <remarks>This is the fully qualified typename - a typename prefixed with the table name.</remarks>
    /// <value>The fully qualified typename - a typename prefixed with the table name.</value>
    public string FullName
    {
      get { return this.name.ToString(); }
    }

    /// <summary>
    /// Gets the name of the output.
    /// </summary>
    /// <value>The name of the output.</value>
    public string OutputName
    {
      // The second part of the two-part name, for example "Name" in "T.Name".
      get { return this.name[1]; }
    }

    /// <summary>
    /// Gets the name of the relation that this varRef read its data from.
    /// </summary>
    /// <value>The name of the relation.</value>
    public string RelationName
    {
      // The first part of the two-part name, for example "T" in "T.Name".
      get { return this.name[0]; }
    }

    /// <summary>
    /// Gets the name of the XmlPath associated with the property this output comes from (if any).
    /// </summary>
    /// <value>The name of the output.</value>
    internal XmlPath XmlPath
    {
      get { return xmlPath; }
      set { xmlPath = value; }
    }

  }
}
