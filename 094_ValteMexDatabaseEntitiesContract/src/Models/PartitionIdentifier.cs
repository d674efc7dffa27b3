/*
 * Value key for one partition. Two identifiers are equal when entity name, id and type all match,
 * which lets it serve as a dictionary or set key.
 */
using System;
using System.Diagnostics;
using JetBrains.Annotations;
using ValteMex.Database.Shared;

namespace ValteMex.Database.Entities.Contracts.Models
{
	[PublicAPI]
	[DebuggerDisplay("[{" + nameof(EntityName) + "}]: {" + nameof(Type) + "} #{" + nameof(Id) + "}")]
	public struct PartitionIdentifier : IEquatable<PartitionIdentifier>
	{
		[DebuggerStepThrough]
		public bool Equals(PartitionIdentifier other)
		{
			// string.Equals compares ordinally and case-sensitively, so "Devices" and "devices"
			// name different partitions.
			return string.Equals(EntityName, other.EntityName) && Id == other.Id && Type == other.Type;
		}

		[DebuggerStepThrough]
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj) || !(obj is PartitionIdentifier))
			{
				return false;
			}

			var identifier = (PartitionIdentifier)obj;
			return Equals(identifier);
		}

		[DebuggerStepThrough]
		public override int GetHashCode()
		{
			// ReSharper disable NonReadonlyMemberInGetHashCode
			unchecked
			{
				// Combines the three fields with the multiply-by-397 and XOR pattern. For example,
				// with name hash h, Id 2 and type hash t, the result is (((h * 397) ^ 2) * 397) ^
				// t, wrapping on overflow inside unchecked.
				var hashCode = EntityName.GetHashCode();
				hashCode = (hashCode * 397) ^ Id;
				hashCode = (hashCode * 397) ^ Type.GetHashCode();
				return hashCode;
			}
			// ReSharper restore NonReadonlyMemberInGetHashCode
		}

		[DebuggerStepThrough]
		public PartitionIdentifier(string entityName, byte partitionId, PartitionType type)
		{
			EntityName = Check.NotNull(entityName, nameof(entityName));
			Id = partitionId;
			Type = type;
		}

		[NotNull]
		public string EntityName { get; }

		public byte Id { get; }

		public PartitionType Type { get; }

		/// <summary>
		/// Uses the same format as DebuggerDisplay, e.g. "[Devices]: Statistics #1".
		/// </summary>
		public override string ToString()
		{
			return $"[{EntityName}]: {Type} #{Id}";
		}
	}
}
