namespace ValteMex.Database.Entities.Contracts
{
	/// <summary>
	/// Combines the basic operations madatory for a database server interface. 
	/// </summary>
	public interface IEntitiesDatabase
	{
		/// <summary>
		/// Offers entity and partition types management operations of a given entity database.
		/// </summary>
		ISchemaManager SchemaManager { get; }

		/// <summary>
		/// Offers data management operations and data retrieval operations.
		/// </summary>
		IDataManager DataManager { get; }
	}
}
