namespace ValteMex.Database.Entities.Contracts
{
	/*
		NOTE: Remember to update these docs on any changes made
	*/

	/// <summary>Allowed suffix identifiers of a partition.</summary>
	/// <seealso cref="Models.PartitionIdentifier" />
	/// <seealso cref="Models.PartitionDefinition" />
	public enum PartitionType
	{
		/// <summary>
		/// The numeric values and their suffixes in PartitionTypeExtensions must change together; a
		/// new member needs a case in both switches.
		/// </summary>
		ManualStableData = 0,
		CustomProperties = 1,
		PolledStableData = 2,
		PolledStatusData = 3,
		PollRelatedData = 4,
		StatusUpdate = 5,
		Statistics = 6,
	}
}
