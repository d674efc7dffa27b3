/*
 * Holds a settable record of one installed product: identity, version strings, a suggested update,
 * maintenance and evaluation flags, stage and license name.
 */
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.ObjectModel
{
	public sealed class InstalledProduct
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string Version { get; set; }
		public string DisplayVersion { get; set; }
		public SuggestedApplicableUpdate ApplicableUpdate { get; set; }
		public bool IsProductInMaintenance { get; set; }
		public ProductStage Stage { get; set; }
		public bool IsEval { get; set; }
		public string LicenseName { get; set; }
	}
}
