/*
 * Turns vendor values in macros into a vendor name by delegating to NodeDetailHelper.GetVendorName
 * for the OrionVendor type.
 */
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
	[Export(typeof(IDataFormatter))]
	internal class VendorDataFormatter : IDataFormatter
	{
		public string ID
		{
			get { return "Vendor"; }
		}

		public string DisplayName
		{
			get { return Resources.DataFormatter_Vendor; }
		}

		public string[] SupportedTypes
		{
			get { return new[] {"OrionVendor"}; }
		}

		public string Evaluate(string dataType, string value)
		{
            return NodeDetailHelper.GetVendorName(value);
		}
	}
}
