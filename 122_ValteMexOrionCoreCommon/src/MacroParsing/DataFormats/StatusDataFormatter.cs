/*
 * Turns numeric status codes in macro values into localized status text through
 * OrionObjectStatusHelper.
 */
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
	[Export(typeof(IDataFormatter))]
	internal class StatusDataFormatter: IDataFormatter
	{
		public string ID => "Status";

		public string DisplayName => Resources.DataFormatter_Status;

		public string[] SupportedTypes => new[] { "OrionStatus" };

		public string Evaluate(string dataType, string value)
		{
			int dbValue;
			// Input that is not an integer falls back to status 0, so "abc" gets the same text as
			// "0".
			if (!int.TryParse(value, out dbValue))
			{
				return OrionObjectStatusHelper.GetLocalizedStatusText(0);
			}
			return OrionObjectStatusHelper.GetLocalizedStatusText(dbValue);
		}
	}
}
