namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// Reads the record of the packages installed on this system.
	/// </summary>
	public interface ICurrentStateManager
	{
		IInstalledPackageProvider LoadCurrentState();
	}
}
