/*
 * Carries one progress report: a message, a percentage and any error text.
 */
namespace ValteMex.Administration.Common.ObjectModel
{
	public sealed class OfflinePreStagingProgressResult
	{
		public string ProgressMessage { get; set; }
		public double Percent { get; set; }
		public string ErrorMessage { get; set; }
	}
}
