namespace ValteMex.Orion.Core.Common.DALs;

public interface IDatabaseInfoDAL
{
	/// <summary>
	/// Gets used database size in megabytes. (MB)
	/// </summary>
	double GetDatabaseSizeInMegaBytes();

	/// <summary>
	/// Gets the database limit in megabytes. (MB)
	/// When database type is free, return the size of database free limit size.
	/// </summary>
	double GetDatabaseLimitInMegabytes();
}
