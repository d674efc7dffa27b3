using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using ValteMex.Database.Entities.Contracts.Models;
using ValteMex.Database.Shared.Models;

namespace ValteMex.Database.Entities.Contracts.Attributes
{
	/// <summary>
	/// Table metadata read from a class carrying DbEntityAttribute: keys from properties with
	/// DbEntityKeyColumnAttribute, partitions grouped by type and id from properties with
	/// DbEntityPartitionColumnAttribute.
	/// </summary>
	internal sealed class EntityInfo
	{
		private EntityInfo()
		{
		}

		public string Name { get; private set; }
		public IReadOnlyList<KeyDefinition> Keys { get; private set; }
		public IReadOnlyList<PartitionDefinition> Partitions { get; private set; }

		[NotNull]
		public static EntityInfo CreateFromType(Type type)
		{
			var attribute = type.GetCustomAttribute<DbEntityAttribute>();
			if (attribute == null)
			{
				throw new ArgumentException($"The type {type.FullName} is not marked with {nameof(DbEntityAttribute)}.", nameof(type));
			}

			var info = new EntityInfo { Name = attribute.EntityName ?? type.Name };
			if (!ValidationUtils.IsValidSqlIdentifier(info.Name))
			{
				throw new ArgumentException($"The entity name contains invalid characters or is too long (maximum of 100 characters): {info.Name}", nameof(type));
			}

			var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);

			info.Keys = properties
				.Where(p => p.GetCustomAttribute<DbEntityKeyColumnAttribute>() != null)
				.Select(CreateKeyFromProperty)
				.ToList();

			info.Partitions = properties
				.Where(p => p.GetCustomAttribute<DbEntityPartitionColumnAttribute>() != null)
				.Select(PartitionColumnInfo.CreateFromProperty)
				.GroupBy(c => new { c.PartitionType, c.PartitionId })
				.Select(g => new PartitionDefinition(g.Key.PartitionType, g.Key.PartitionId, g.Select(c => new PropertyDefinition(c.ColumnName, c.ColumnType, c.IsNullable))))
				.ToList();

			return info;
		}

		private static KeyDefinition CreateKeyFromProperty(PropertyInfo property)
		{
			var attribute = property.GetCustomAttribute<DbEntityKeyColumnAttribute>();
			if (!ValidationUtils.IsValidSqlIdentifier(property.Name))
			{
				throw new ArgumentException($"The column name passed into key attribute contains invalid characters or is too long (maximum of 100 characters): {property.Name}", nameof(property));
			}

			var columnType = attribute.ColumnType == null ? ColumnType.FromType(property.PropertyType) : ColumnType.FromIdentifier(attribute.ColumnType);
			return new KeyDefinition(property.Name, columnType);
		}
	}
}
