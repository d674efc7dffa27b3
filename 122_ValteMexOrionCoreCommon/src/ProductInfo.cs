using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Features and element limits of one product. Names are compared without regard to case; an
	/// element with no entry has a limit of 0.
	/// </summary>
	internal class ProductInfo : IProductInfo
	{
		public ProductInfo()
		{
			EnabledFeatures = new List<string>();
			ElementLimits = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		}

		public List<string> EnabledFeatures { get; private set; }

		public Dictionary<string, int> ElementLimits { get; private set; }

		public bool ContainsFeature(string feature)
		{
			return EnabledFeatures.Contains(feature, StringComparer.OrdinalIgnoreCase);
		}

		public int ElementLimit(string elementName)
		{
			int limit;
			return elementName != null && ElementLimits.TryGetValue(elementName, out limit) ? limit : 0;
		}
	}
}
