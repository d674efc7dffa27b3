using System;

namespace ValteMex.Orion.Core.Common.InformationService
{
	/// <summary>
	/// Names shared with SWIS: the macro property that stands for a property's value before its
	/// last change ("Caption" gives "Caption_PreviousValue").
	/// </summary>
	public static class SwisConstants
	{
		private const string PreviousValueSuffix = "_PreviousValue";

		public static string GetPropertyPreviousValueName(string propertyName)
		{
			if (propertyName == null) throw new ArgumentNullException(nameof(propertyName));
			return propertyName + PreviousValueSuffix;
		}

		public static bool IsPropertyPreviousValueName(string propertyName)
		{
			return propertyName != null && propertyName.Length > PreviousValueSuffix.Length
				&& propertyName.EndsWith(PreviousValueSuffix, StringComparison.Ordinal);
		}
	}
}
