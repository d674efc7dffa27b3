/*
 * Passes a macro value through untouched; its empty SupportedTypes array lists no data types at
 * all.
 */
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
	[Export(typeof(IDataFormatter))]
	public class OriginalValueFormatter : IDataFormatter
	{
		public string ID
		{
			get{ return "OriginalValue"; }
		}

		public string DisplayName
		{
			get { return Resources.DataFormatter_OriginalValue; }
		}

		public string[] SupportedTypes
		{
			get { return new string[] { }; }
		}

		public string Evaluate(string dataType, string value)
		{
			// Returns the input exactly as given, including null or empty.
			return value;
		}
	}
}
