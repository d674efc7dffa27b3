using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// What a feature manager loads at once: the enabled features, the element limits by element
	/// type and the license state of each module.
	/// </summary>
	public class FeatureSet
	{
		public List<string> EnabledFeatures { get; set; }

		public Dictionary<string, int> ElementCounts { get; set; }

		public List<ModuleLicenseInfo> LincenseInfos { get; set; }
	}
}
