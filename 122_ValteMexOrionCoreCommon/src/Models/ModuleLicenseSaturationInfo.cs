/*
 * Reports license usage per module as a list of element counts against limits. Each element
 * derives a percentage saturation and a limit flag, and the module reports whether any of its
 * elements has reached its limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[DataContract(Name = "ModuleLicenseSaturationInfo", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class ModuleLicenseSaturationInfo
	{
		[DataMember]
		public string ModuleName { get; set; }

		[DataMember]
		public string ProductDisplayName { get; set; }

		[DataMember]
		public List<ElementLicenseSaturationInfo> ElementList { get; set; }

		public bool IsAnyLimitReached
		{
			get
			{
				// A null element list reports no limit reached.
				if (ElementList != null)
				{
					return ElementList.Any((ElementLicenseSaturationInfo q) => q.IsLimitReached);
				}
				return false;
			}
		}
	}
	[DataContract(Name = "ElementLicenseSaturationInfo", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class ElementLicenseSaturationInfo
	{
		[DataMember]
		public string ElementType { get; set; }

		[DataMember]
		public int Count { get; set; }

		[DataMember]
		public int MaxCount { get; set; }

		/// <summary>
		/// Count over MaxCount as a percentage rounded to two decimals, or 0 when MaxCount is 0;
		/// for example 37 of 150 gives 24.67.
		/// </summary>
		public double Saturation => Math.Round((MaxCount != 0) ? (100.0 * (double)Count / (double)MaxCount) : 0.0, 2);

		/// <summary>
		/// A MaxCount of 0 counts as reached even though Saturation then shows 0.
		/// </summary>
		public bool IsLimitReached => Count >= MaxCount;
	}
}
