namespace ValteMex.Administration.SystemInfoCollector
{
	/// <summary>
	/// Retrieves data from EOC Configuration Databse
	/// </summary>
	public interface IEocConfigDbDataProvider
	{
		/// <summary>
		/// Checks if upgrade from EOC remote mode is happening
		/// </summary>
		/// <returns><c>true</c> if remote EOC mode is active; <c>false</c> otherwise.</returns>
		bool IsUpgradeFromEoc();
	}
}
