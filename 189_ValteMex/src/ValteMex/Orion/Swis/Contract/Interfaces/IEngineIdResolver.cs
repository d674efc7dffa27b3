namespace ValteMex.Orion.Swis.Contract.Interfaces
{
	/// <summary>
	/// Tells the polling engine this process runs on; null when it is not known.
	/// </summary>
	public interface IEngineIdResolver
	{
		int? GetEngineID();
	}
}
