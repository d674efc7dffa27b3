using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Entities.Contracts.Models;

namespace ValteMex.Database.Entities.Contracts
{
	/// <summary>
	/// Schema Manager API Client.
	/// </summary>
	public interface ISchemaManager
	{
		/// <summary>
		/// Modifies entities and partitions, changing data storage schema. Many entities (i.e. tables) could be edited at once to save lot of client and server data. Every action must be authorized, or not processed.
		/// Server side allows for alignment of live-cycle events of partitions so that PCiO full-activation and cleanup of unnecessary partitions could happen at the right time in the future. <br />
		/// All changes are done in a single transaction.
		/// </summary>
		Task UpdateSchemaAsync(Action<SchemaManagerContextBase> onUpdate, CancellationToken cancellation = default);

		/// <summary>
		/// Modifies entities and partitions, changing data storage schema. Many entities (i.e. tables) could be edited at once to save lot of client and server data. Every action must be authorized, or not processed.
		/// Server side allows for alignment of live-cycle events of partitions so that PCiO full-activation and cleanup of unnecessary partitions could happen at the right time in the future.
		/// </summary>
		void UpdateSchema(Action<SchemaManagerContextBase> onUpdate);

		/// <summary>
		/// Returns the current entity definitions: each table with its keys and partitions, as
		/// EntityDefinition values.
		/// </summary>
		IEnumerable<EntityDefinition> GetSchemaDefinitions();
	}
}
