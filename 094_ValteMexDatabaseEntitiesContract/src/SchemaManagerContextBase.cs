/*
 * Abstract hook handed to ISchemaManager update callbacks. CreateEntity is the one member an
 * implementation supplies, and both extension overloads end in it.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using ValteMex.Database.Entities.Contracts.Models;
using ValteMex.Database.Shared.Models;

namespace ValteMex.Database.Entities.Contracts
{
	/// <summary>
	/// Basic contract for <see cref="ISchemaManager"/> extensibility.
	/// </summary>
	[PublicAPI]
	public abstract class SchemaManagerContextBase
	{
		public abstract void CreateEntity(string entityName, [NotNull] [ItemNotNull] IEnumerable<KeyDefinition> keys, [NotNull] [ItemNotNull] IEnumerable<PartitionDefinition> partitions);
	}
}
