/*
 * Pairs a column name with its ColumnType as an immutable key column; construction rejects a null
 * name.
 */
using System.Diagnostics;

namespace ValteMex.Database.Shared.Models
{
    /// <summary>
    /// Declares a key column of a table.
    /// </summary>
    [DebuggerDisplay("{Type} {Name}")]
    public struct KeyDefinition : IColumnDefinition
    {
        [DebuggerStepThrough]
        public KeyDefinition(string name, ColumnType type)
        {
            Name = Check.NotNull(name, nameof(name));
            Type = Check.NotNull(type, nameof(type));
        }

        public string Name { get; }

        public ColumnType Type { get; }
    }
}
