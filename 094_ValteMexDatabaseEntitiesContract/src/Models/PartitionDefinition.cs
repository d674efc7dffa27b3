/*
 * Describes one partition of an entity by its PartitionType and byte id, together with the columns
 * it holds.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using ValteMex.Database.Entities.Contracts.Attributes;
using ValteMex.Database.Shared;

namespace ValteMex.Database.Entities.Contracts.Models
{
	[PublicAPI]
	[DebuggerDisplay("Partition {PartitionType}:{PartitionId}")]
	public struct PartitionDefinition
	{
		/// <summary>
		/// Chosen when properties are listed inline or passed as a PropertyDefinition[]. An array
		/// is an exact match for params, so it wins over the IEnumerable overload.
		/// </summary>
		[DebuggerStepThrough]
		public PartitionDefinition(PartitionType partitionType, byte partitionId, [NotNull] params PropertyDefinition[] properties)
		{
			PartitionType = partitionType;
			PartitionId = partitionId;
			Properties = Check.NotNull(properties, nameof(properties));
		}

		[DebuggerStepThrough]
		public PartitionDefinition(PartitionType partitionType, byte partitionId, [NotNull] IEnumerable<PropertyDefinition> properties)
		{
			PartitionType = partitionType;
			PartitionId = partitionId;
			// ToArray snapshots the sequence, so a List passed in can change afterwards without
			// affecting Properties.
			Properties = Check.NotNull(properties, nameof(properties)).ToArray();
		}

		public PartitionType PartitionType { get; }
		public byte PartitionId { get; }

		[NotNull]
		public IReadOnlyList<PropertyDefinition> Properties { get; }
	}
}
