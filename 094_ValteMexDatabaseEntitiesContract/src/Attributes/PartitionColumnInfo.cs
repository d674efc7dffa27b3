/*
 * Turns a property marked with DbEntityPartitionColumnAttribute into the column name, type,
 * nullability and partition slot it describes. CreateFromProperty is the only way to build an
 * instance, since the constructor is private. Each value is read once from the attribute or the
 * property, and the private setters then keep it fixed.
 */
using System;
using System.Reflection;
using JetBrains.Annotations;
using ValteMex.Database.Entities.Contracts.Models;
using ValteMex.Database.Shared.Models;

namespace ValteMex.Database.Entities.Contracts.Attributes
{
	internal sealed class PartitionColumnInfo
	{
		public byte PartitionId { get; private set; } = 1;

		private PartitionColumnInfo()
		{
		}

		public string ColumnName { get; private set; }
		public ColumnType ColumnType { get; private set; }
		public bool IsNullable { get; private set; }
		public PartitionType PartitionType { get; private set; }

		[NotNull]
		public static PartitionColumnInfo CreateFromProperty(PropertyInfo property)
		{
			var info = new PartitionColumnInfo();
			// The property must carry the attribute, because the result is dereferenced below
			// without a null check.
			var attribute = property.GetCustomAttribute<DbEntityPartitionColumnAttribute>();

			info.ColumnName = property.Name;
			info.ColumnType = attribute.ColumnType == null ? ColumnType.FromType(property.PropertyType) : ColumnType.FromIdentifier(attribute.ColumnType);
			// Inferred defers to ExtractIsNullable. A value outside the three listed cases leaves
			// IsNullable false.
			switch (attribute.IsNullable)
			{
				case ColumnNullability.Inferred:
					info.IsNullable = ExtractIsNullable(property);
					break;
				case ColumnNullability.NotNull:
					info.IsNullable = false;
					break;
				case ColumnNullability.AllowNull:
					info.IsNullable = true;
					break;
			}

			info.PartitionId = attribute.PartitionId;
			info.PartitionType = attribute.PartitionType;

			// The returned name is discarded; the call acts as a check that throws
			// ArgumentException for a PartitionType outside the known members.
			PartitionTypeExtensions.GetPartitionTypeDbValue(info.PartitionType);

			if (!ValidationUtils.IsValidSqlIdentifier(info.ColumnName))
			{
				throw new ArgumentException($"The column name passed into partition attribute contains invalid characters or is too long (maximum of 100 characters): {info.ColumnName}", nameof(ColumnName));
			}

			return info;
		}

		/// <summary>
		/// Gives true for Nullable&lt;T&gt; types such as int? and for string. It gives false for
		/// int and for any other reference type.
		/// </summary>
		private static bool ExtractIsNullable(PropertyInfo property)
		{
			if (Nullable.GetUnderlyingType(property.PropertyType) != null || property.PropertyType == typeof(string))
			{
				return true;
			}

			return false;
		}
	}
}
