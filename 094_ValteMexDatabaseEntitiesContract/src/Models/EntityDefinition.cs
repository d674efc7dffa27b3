/*
 * Immutable description of one entity, as returned by ISchemaManager.GetSchemaDefinitions: its
 * name, its key columns and its partitions.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using ValteMex.Database.Entities.Contracts.Attributes;
using ValteMex.Database.Shared;
using ValteMex.Database.Shared.Models;

namespace ValteMex.Database.Entities.Contracts.Models
{
	[PublicAPI]
	public struct EntityDefinition
	{
		[DebuggerStepThrough]
		public EntityDefinition(string entityName, [NotNull] [ItemNotNull] IEnumerable<KeyDefinition> keys, [NotNull] [ItemNotNull] IEnumerable<PartitionDefinition> partitions)
		{
			EntityName = Check.NotNull(entityName, nameof(entityName));
			// ToList takes a snapshot, so lazy queries run once here and later changes to the
			// caller's sequences do not reach Keys or Partitions.
			Keys = Check.NotNull(keys, nameof(keys)).ToList();
			Partitions = Check.NotNull(partitions, nameof(partitions)).ToList();
		}

		[NotNull]
		public string EntityName { get; }

		[NotNull]
		[ItemNotNull]
		public IEnumerable<KeyDefinition> Keys { get; }

		[NotNull]
		[ItemNotNull]
		public IEnumerable<PartitionDefinition> Partitions { get; }
	}
}
