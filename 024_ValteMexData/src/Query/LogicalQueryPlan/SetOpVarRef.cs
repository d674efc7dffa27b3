namespace ValteMex.Data.Query.LogicalQueryPlan
{
  using ValteMex.Data.SWQL;
  using ValteMex.Data.Utility;

  /// <summary>
  /// VarRef that carries extra information for set operations.
  /// </summary>
  internal class SetOpVarRef : VarRef
  {
    internal SetOpVarRef(IPropertyReference propertyRef, QualifiedName name, TypeInformation type, XmlPath xmlPath)
      : base(name, VarRefKind.SetOp, type, propertyRef)
    {
      // XmlPath is copied over from the source VarRef so set-operation outputs keep their XML
      // mapping.
      this.XmlPath = xmlPath;
    }

    public override string ToString()
    {
      // Returns the qualified "relation.output" name instead of the type name, which is what the
      // "info" attribute of the XML dump shows.
      return this.FullName;
    }
  }
}
