namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	/// <summary>
	/// The expired-evaluation check for La, registered under its own service.
	/// </summary>
	public interface IExpiredLaDetector : IExpiredProductDetector
	{
	}
}
