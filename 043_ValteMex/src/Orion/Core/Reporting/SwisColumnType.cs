namespace ValteMex.Orion.Core.Reporting
{
	/// <summary>
	/// Values which describe a <see cref="SwisColumn"/> object as defined in SWIS.
	/// </summary>
	public enum SwisColumnType
	{
		/// <summary>
		/// Unknown column type.
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Follows Unknown, so it takes the value 1, and Computed takes 2.
		/// </summary>
		Property,
		Computed
	}
}
