/*
 * Translates PartitionType members to the strings stored for them in the database, and back again.
 * The two switches must list the same pairs, so a new enum member needs a constant and a case in
 * both.
 */
using System;
using JetBrains.Annotations;

namespace ValteMex.Database.Entities.Contracts
{
	[PublicAPI]
	public static class PartitionTypeExtensions
	{
		/// <summary>
		/// Because these strings are const, they are copied into referencing assemblies when those
		/// assemblies are built. Changing one means rebuilding those assemblies.
		/// </summary>
		public const string ManualStableData = "Data_man";
		public const string CustomProperties = "CustomProperties";

		public const string PolledStableData = "Data_poll";
		public const string PolledStatusData = "Status_poll";

		public const string PollRelatedData = "Poll_rel";

		public const string StatusUpdate = "Status_upd";

		public const string Statistics = "Statistics";

		public static string GetPartitionTypeDbValue(this PartitionType type)
		{
			switch (type)
			{
				case PartitionType.ManualStableData:
					return ManualStableData;
				case PartitionType.CustomProperties:
					return CustomProperties;
				case PartitionType.PolledStableData:
					return PolledStableData;
				case PartitionType.PolledStatusData:
					return PolledStatusData;
				case PartitionType.PollRelatedData:
					return PollRelatedData;
				case PartitionType.StatusUpdate:
					return StatusUpdate;
				case PartitionType.Statistics:
					return Statistics;
				default:
					// Reached for a cast value such as (PartitionType)7.
					throw new ArgumentException($"Unknown PartitionType: {type}");
			}
		}

		public static PartitionType GetPartitionTypeFromDbValue(string dbValue)
		{
			// Matching in a string switch is ordinal and case-sensitive. "Data_poll" maps to
			// PolledStableData, while "data_poll" or null falls through to the exception.
			switch (dbValue)
			{
				case ManualStableData:
					return PartitionType.ManualStableData;
				case CustomProperties:
					return PartitionType.CustomProperties;
				case PolledStableData:
					return PartitionType.PolledStableData;
				case PolledStatusData:
					return PartitionType.PolledStatusData;
				case PollRelatedData:
					return PartitionType.PollRelatedData;
				case StatusUpdate:
					return PartitionType.StatusUpdate;
				case Statistics:
					return PartitionType.Statistics;
				default:
					throw new ArgumentException("Unknown PartitionType DB value: " + dbValue);
			}
		}
	}
}
