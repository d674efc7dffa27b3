/*
 * Builds the VarRefs that describe op outputs, each named by a two-part qualified name of relation
 * and output; VarRef's constructor checks that the name has exactly two parts. The Make methods
 * derive names from a property's parent alias and its own alias. The ChangeRelationName overloads
 * rebuild a VarRef under a new relation with the same output name, property, type, expression and
 * XmlPath.
 */
namespace ValteMex.Data.Query.LogicalQueryPlan
{
  using ValteMex.Data.SWQL.AST;
  using ValteMex.Data.Utility;
  using QualifiedName = ValteMex.Data.Utility.QualifiedName;

  internal static class VarRefFactory
  {
    internal static ColumnVarRef MakeColumnVarRef(PropertyRef column)
    {
      ArgumentCheck.NotNull(column, nameof(column));

      // For a column with alias "Caption" whose parent has alias "n", the name parts are "n" and
      // "Caption".
      var name = new QualifiedName(new string[] { column.Parent.Alias, column.Alias });

      return new ColumnVarRef(name, column);
    }

    internal static ColumnVarRef ChangeRelationName(ColumnVarRef original, string newRelationName)
    {
      ArgumentCheck.NotNull(original, nameof(original));
      ArgumentCheck.NotNullOrEmpty(newRelationName, nameof(newRelationName));

      var name = new QualifiedName(new string[] { newRelationName, original.OutputName });

      // The ColumnVarRef constructor takes no XmlPath, so the object initializer copies it across;
      // without it the renamed ref would lose its path.
      return new ColumnVarRef(name, original.Column)
      {
        XmlPath = original.XmlPath
      };
    }

    internal static ComputedVarRef MakeComputedVarRef(PropertyRef propertyRef, SwqlExpression expression)
    {
      ArgumentCheck.NotNull(propertyRef, nameof(propertyRef));
      ArgumentCheck.NotNull(expression, nameof(expression));

      var name = new QualifiedName(new string[] { propertyRef.Parent.Alias, propertyRef.Alias });

      // The type comes from the property's ConceptualPropertyType. The overload below lets the
      // caller give the name and the type instead.
      return new ComputedVarRef(propertyRef, name, expression, propertyRef.ConceptualPropertyType);

    }

    internal static ComputedVarRef MakeComputedVarRef(PropertyRef propertyRef, SwqlExpression expression, QualifiedName name, TypeInformation conceptualPropertyType)
    {
      ArgumentCheck.NotNull(propertyRef, nameof(propertyRef));
      ArgumentCheck.NotNull(expression, nameof(expression));
      ArgumentCheck.NotNull(name, nameof(name));

      return new ComputedVarRef(propertyRef, name, expression, conceptualPropertyType);
    }

    /// <summary>
    /// The expression and type are carried over unchanged; only the relation part of the name
    /// differs. For example, "n" and "Caption" under new relation "u" become "u" and "Caption".
    /// </summary>
    internal static ComputedVarRef ChangeRelationName(ComputedVarRef original, string newRelationName)
    {
      ArgumentCheck.NotNull(original, nameof(original));
      ArgumentCheck.NotNullOrEmpty(newRelationName, nameof(newRelationName));

      var name = new QualifiedName(new string[] { newRelationName, original.OutputName });

      return new ComputedVarRef(original.PropertyRef, name, original.Expression, original.TypeInformation)
      {
        XmlPath = original.XmlPath
      };
    }

    internal static SetOpVarRef MakeSetOpVarRef(VarRef original)
    {
      ArgumentCheck.NotNull(original, nameof(original));

      // Relation and output names are kept as they are, so only the kind changes to SetOp. The
      // SetOpVarRef constructor takes the XmlPath directly.
      var name = new QualifiedName(new string[] { original.RelationName, original.OutputName });

      return new SetOpVarRef(original.PropertyRef, name, original.TypeInformation, original.XmlPath);
    }

    internal static SetOpVarRef ChangeRelationName(SetOpVarRef original, string newRelationName)
    {
      ArgumentCheck.NotNull(original, nameof(original));
      ArgumentCheck.NotNullOrEmpty(newRelationName, nameof(newRelationName));

      var name = new QualifiedName(new string[] { newRelationName, original.OutputName });

      return new SetOpVarRef(original.PropertyRef, name, original.TypeInformation, original.XmlPath);
    }
  }
}
