namespace ValteMex.Orion.Core.Reporting
{
	/// <summary>
	/// Values which describe the base type of SWIS entity.
	/// </summary>
	public enum SwisEntityBaseType
	{
		/// <summary>
		/// Unknown entity type
		/// </summary>
		Unknown,
		/// <summary>
		/// ManagedEntity type, also known as DynamicEntity
		/// </summary>
		ManagedEntity,
		/// <summary>
		/// StatisticsEntity type, also known as StaticEntity
		/// </summary>
		StatisticsEntity,
		/// <summary>
		/// CustomPropertiesEntity type, also known as CustomProperty
		/// </summary>
		CustomPropertiesEntity
	}
}
