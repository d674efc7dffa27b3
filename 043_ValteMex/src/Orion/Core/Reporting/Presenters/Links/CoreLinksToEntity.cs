/*
 * Renders a cell as a link whose target comes from the single property reference given to the
 * constructor, using the link markup of CoreLinks.
 */
using System.Collections.Generic;
using System.Web.UI;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting.Presenters.Links
{
	/// <summary>
	/// Presenter to create links between entities
	/// </summary>
	internal class CoreLinksToEntity : CoreLinks
	{
		public CoreLinksToEntity(IEnumerable<ContextValue> defValues, FieldRef r):base(defValues)
		{
			// This reference becomes required value 0, which GetAnchorUri reads back.
			RequiredProperties = new[] { r };
		}

		/// <summary>
		/// Gets the anchor URI.
		/// </summary>
		protected override string GetAnchorUri(IDataPresenterValues values)
		{
			// A multi-valued property arrives as a string array, and its first element is used as
			// the URI.
			var o = values.GetRequiredValue(0) as string[];
            if(o != null && o.Length != 0)
				return o[0];

			// A non-string value gives an empty string, which makes the base class leave the text
			// without a link.
			object fieldValue = (values.GetRequiredValue(0)) as string ?? string.Empty;
			return fieldValue as string ?? string.Empty;
		}
    }
}
