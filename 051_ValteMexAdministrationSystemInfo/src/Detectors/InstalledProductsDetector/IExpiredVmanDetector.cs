namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	/// <summary>
	/// The expired-evaluation check for Vman, registered under its own service.
	/// </summary>
	public interface IExpiredVmanDetector : IExpiredProductDetector
	{
	}
}
