/*
 * Convenience overloads that funnel into SchemaManagerContextBase.CreateEntity, taking either
 * partitions listed inline or a type whose entity description is built by EntityInfo.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using ValteMex.Database.Entities.Contracts.Models;
using ValteMex.Database.Shared;
using ValteMex.Database.Shared.Models;

namespace ValteMex.Database.Entities.Contracts
{
	[PublicAPI]
	public static class SchemaManagerContextBaseExtensions
	{
		/// <summary>
		/// C# prefers the instance method whenever it applies. This overload is therefore reached
		/// only when partitions are listed individually or omitted; omitting them yields an empty
		/// array.
		/// </summary>
		public static void CreateEntity(this SchemaManagerContextBase self, string entityName, [NotNull] [ItemNotNull] IEnumerable<KeyDefinition> keys, [NotNull] [ItemNotNull] params PartitionDefinition[] partitions)
		{
			Check.NotNull(self, nameof(self));
			Check.NotNull(entityName, nameof(entityName));
			Check.NotNull(keys, nameof(keys));
			Check.NotNull(partitions, nameof(partitions));

			self.CreateEntity(entityName, keys, partitions);
		}

		public static void CreateEntity(this SchemaManagerContextBase self, [NotNull] Type entity)
		{
			Check.NotNull(self, nameof(self));
			Check.NotNull(entity, nameof(entity));

			var info = Attributes.EntityInfo.CreateFromType(entity);
			self.CreateEntity(info.Name, info.Keys, info.Partitions);
		}
	}
}
