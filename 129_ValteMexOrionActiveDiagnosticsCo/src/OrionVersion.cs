namespace ValteMex.Orion.ActiveDiagnostics.Common
{
	/// <summary>
	/// Orion version.
	/// </summary>
	public enum OrionVersion
	{
		/// <summary>
		/// Orion 2017.2
		/// </summary>
		Neverhood = 20170201,

		/// <summary>
		/// Orion 2019.2
		/// </summary>
		Rayman = 20190201 
	}
}
