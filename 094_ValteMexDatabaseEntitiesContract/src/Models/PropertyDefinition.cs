/*
 * One column of a partition: its name, ColumnType and nullability, exposed through
 * IColumnDefinition. A column is non-nullable unless isNullable is passed as true.
 */
using System.Diagnostics;
using JetBrains.Annotations;
using ValteMex.Database.Shared;
using ValteMex.Database.Shared.Models;

namespace ValteMex.Database.Entities.Contracts.Models
{
	[PublicAPI]
	[DebuggerDisplay("{" + nameof(Type) + "} {" + nameof(Name) + "}")]
	public struct PropertyDefinition : IColumnDefinition
	{
		[DebuggerStepThrough]
		public PropertyDefinition(string name, ColumnType type, bool isNullable = false)
		{
			Name = Check.NotNull(name, nameof(name));
			Type = type;
			IsNullable = isNullable;
		}

		public string Name { get; }
		public ColumnType Type { get; }
		public bool IsNullable { get; }
	}
}
