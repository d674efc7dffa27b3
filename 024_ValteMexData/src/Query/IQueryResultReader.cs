/*
 * Reads query results row by row: MoveNext advances to the next row, and the indexers and GetValue
 * read its fields by position or by name, while FieldCount, GetName and GetFieldType describe the
 * columns. It is IDisposable, so its holder must dispose it.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.SWQL;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query
{
    public interface IQueryResultReader : IDisposable
    {
        void BeginEnumeration();

        bool MoveNext();

        [SuppressMessage("Sonar.CodeSmell", "S2376", Justification = "It seems to be a part of an interface.")]
        int FieldCount { get; }

        Type GetFieldType(int index);

        string GetName(int index);

        [SuppressMessage("Sonar.CodeSmell", "S2376", Justification = "It seems to be a part of an interface.")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "We want to keep the interface consistent.")]
        object this[int index] { get; }

        [SuppressMessage("Sonar.CodeSmell", "S2376", Justification = "It seems to be a part of an interface.")]
        object this[string name] { get; }

        object GetValue(int index);

        [Obsolete("The property does not have any use anymore and will be removed from the interface soon.")]IQueryExpr Query { get; }

        /// <summary>
        /// Declared non-null, so an empty sequence rather than null signals that there were no
        /// errors.
        /// </summary>
        [NotNull]IEnumerable<ErrorMessage> ErrorMessages { get; }
    }
}
