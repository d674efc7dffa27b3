using System;
using JetBrains.Annotations;
using ValteMex.Database.Entities.Contracts.Models;

namespace ValteMex.Database.Entities.Contracts.Attributes
{
	/// <summary>
	/// Marks the property as to-be-created in the database.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	[PublicAPI]
	public class DbEntityPartitionColumnAttribute : Attribute
	{
		/// <summary>
		/// Sets the column type manually, when not set, the type is inferred by the type of the property.
		/// </summary>
		public string ColumnType { get; set; }

		/// <summary>
		/// Tells DM whether the column is nullable or not.
		/// </summary>
		public ColumnNullability IsNullable { get; set; }

		/// <summary>
		/// Sets the partition type of the inserted column.
		/// </summary>
		public PartitionType PartitionType { get; set; }

		/// <summary>
		/// Sets the id of the partition.
		/// </summary>
		public byte PartitionId { get; set; } = 1;
	}

	/// <summary>
	/// Inferred is 0, so an attribute that never sets IsNullable deduces it from the property type.
	/// </summary>
	[PublicAPI]
	public enum ColumnNullability
	{
		/// <summary>
		/// Tells DM to deduce nullability from the property type.
		/// </summary>
		Inferred = 0,

		/// <summary>
		/// Sets column to be not-null in DB.
		/// </summary>
		NotNull = 1,

		/// <summary>
		/// Sets column to allow null values in DB.
		/// </summary>
		AllowNull = 2
	}
}
