/*
 * Resolved reference to one property of a source entity. It holds the schema property, its type,
 * alias and output name, the owning Parent reference, and a PropertyRefKind.
 */
using System;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL
{
    public interface IPropertyReference
    {
        String FullName { get; }

        string Identity { get; }

        IProperty Property { get; }

        TypeInformation Type { get; }

        String Alias { get; }

        IEntityReference Parent { get; }

        String OutputName { get; }

        PropertyRefKind Kind { get; }
    }
}
