/*
 * Rewrites cell text that parses as a date and time into one chosen view: the full value, the
 * date, the time, a weekday or month name, the year, or a custom pattern. Load sets the output
 * type and the pattern from saved parameters or posted form fields. TransmuteAndAnnotate parses
 * the cell's current text with the thread culture and replaces it with the chosen view. The edit
 * UI posts a select of types and a custom-pattern box back to Load, and shows a help link and
 * Validate's messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.UI;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Core.Reporting.Presenters.Text
{
    public class DateTimeFormat : IDataPresenter, IReportSubContext, IDataPresenterHelpURLProvider
    {
        #region Constants

        /// <summary>
        /// Unique identifier for this presenter
        /// </summary>
        public const string PresenterId = "orion.core.text.datetimeformat";

        /// <summary>
        /// Name used for storing params
        /// </summary>
        public const string ParamDateTimeFormat = "DateTimeFormat";

        #endregion
        #region FieldRefs

        /// <summary>
        /// Type of output for the date
        /// </summary>
        public DateTimeType outputType;
        /// <summary>
        /// Format string for the date
        /// </summary>
        private string datetimeFormat = "MM/dd/yy h:mm:ss tt";

        #endregion
        #region Construction

        /// <summary>
        /// Creates the presenter with default values
        /// </summary>
        public DateTimeFormat(IEnumerable<ContextValue> defValues)
        {
            // A null argument becomes an empty sequence, so the defaults above stay in effect.
            Load(defValues ?? Enumerable.Empty<ContextValue>());
        }

        #endregion
        #region IDataPresenter Members

        /// <summary>
        /// Gets required properties
        /// Not necessary for this presenter.
        /// </summary>
        public FieldRef[] RequiredProperties
        {
            get { return (null); }
        }

        /// <summary>
        /// Gets minimum dementions
        /// Not necessary for this presenter.
        /// </summary>
        public Tuple<int, int> MinimumDimentions
        {
            get { return (null); }
        }

        /// <summary>
        /// Gets render order so it's applied at the right time
        /// </summary>
        public int RenderOrder
        {
            get { return 1879506944; }
        }

        public void PreRenderInitialize(IRenderContext host, bool forEdit)
        {

        }
        /// <summary>
        /// This applies the presenter formatting to the text in the specified format
        /// </summary>
        public void TransmuteAndAnnotate(IRenderCellContext host, PresentedText text, IDataPresenterValues values)
        {
            // Works on the text already rendered for the cell, not on the raw value. Null text or
            // a custom view with an empty pattern yields null and leaves the text unchanged, while
            // text that does not parse becomes an empty string.
            var content = ExtractDateTimeContent(text.Text, outputType, datetimeFormat);
            if (content == null)
                return;
            try
            {
                text.Text = content;
                text.IsEncoded = false;
            }
            catch (Exception)
            { } 
        }

        public void RenderCellStart(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
        {
        }
        public void RenderCellEnd(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
        {
        }

        /// <summary>
        /// This renders an Edit UI that automatically pops open when the user
        /// is getting the cell ready to edit
        /// </summary>
        public bool RenderEditUI(IRenderContext host, HtmlTextWriter control, String prefix)
        {
            // The posted name ends in DateTimeFormatDateFormatList, which Load finds with
            // Contains, so the selection is read back whatever the prefix is.
            control.Write("<select style='margin-left: 0;' id='" + HttpUtility.HtmlAttributeEncode(prefix + "_DateFormatList") + "' name='" + HttpUtility.HtmlAttributeEncode(prefix + "_DateTimeFormatDateFormatList") + "'>");
            // Lists every enum value in declaration order; each option value is the enum name,
            // which Load parses back ignoring case.
            foreach (var value in Enum.GetValues(typeof(DateTimeType)))
            {
                string option = String.Empty;
                switch ((DateTimeType)value)
                {
                    case DateTimeType.Date:
                        option = Resources.WEBCODE_RB0_2;
                        break;
                    case DateTimeType.DateTime:
                        option = Resources.FILEDATA_TM0_9;
                        break;
                    case DateTimeType.Time:
                        option = Resources.WEBCODE_RB0_3;
                        break;
                    case DateTimeType.DayOfWeek:
                        option = Resources.FILEDATA_VB1_169;
                        break;
                    case DateTimeType.Year:
                        option = Resources.FILEDATA_VB1_168;
                        break;
                    case DateTimeType.Month:
                        option = Resources.FILEDATA_VB1_14;
                        break;
                    case DateTimeType.CustomFormat:
                        option = Resources.XMLDATA_PS0_17;
                        break;
                }
                if ((DateTimeType)value == outputType)
                {
                    control.Write("<option value='" + value + "'selected='selected'>" + option + "</option>");
                }
                else
                    control.Write("<option value='" + value + "'>" + option + "</option>");    
            }
            control.Write("</select>");

            // The custom-pattern box is prefilled with the current pattern, attribute-encoded, and
            // the help link's href comes from HelpURL as set by the host.
            control.Write("<br /><div id='" + HttpUtility.HtmlAttributeEncode(prefix + "_CustomFormatSection") + "'><input type='text' name='" + HttpUtility.HtmlAttributeEncode(prefix + "_DateTimeFormatFormatString") + "' value='" + HttpUtility.HtmlAttributeEncode(datetimeFormat) + "'>");
            control.Write("<br /><span class='LinkArrow'>»</span><a id='" + HttpUtility.HtmlAttributeEncode(prefix + "_presenter-help-link") + "' class='sw-presenter-help-link' target='_blank' href='" + HelpURL + "'>" + Resources.WEBCODE_RB0_1 + "</a></div>");

            // Messages are HTML-encoded and separated by line breaks inside one failure box.
            var errors = Validate() ?? Enumerable.Empty<KeyValuePair<string, string>>();

            if (errors.Any())
            {
                control.Write("<br /><div class='sw-suggestion sw-suggestion-fail'><span class='sw-suggestion-icon'></span>");
                var first = true;
                foreach (var kvp in errors)
                {
                    if (first == false)
                    {
                        control.WriteLine("<br />");
                    }
                    control.WriteEncodedText(kvp.Value);
                    first = false;
                }
                control.Write("</div>");
            }

            return true;
        }

        /// <summary>
        /// Resets the format string to its default
        /// </summary>
        public void Reset()
        {
            // Restores only the pattern; outputType is left as it was.
            datetimeFormat = "MM/dd/yy h:mm:ss tt";
        }

        /// <summary>
        /// Checks if custom format string is valid
        /// </summary>
        private bool ValidateFormatString(string format)
        {
            // A pattern counts as valid when formatting the current time with it under the
            // invariant culture does not throw.
            try
            {
                var test = DateTime.Now.ToString(format, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Load the presenter with the specified values
        /// </summary>
		public void Load(IEnumerable<ContextValue> values)
		{
			foreach (var val in values)
			{
				// The saved parameter name must match exactly, including case, and an empty value
				// is ignored. The posted pattern field is matched ignoring case and can set an
				// empty pattern. Later entries override earlier ones.
				if (val.Name.Equals(ParamDateTimeFormat) && !String.IsNullOrEmpty(val.Value))
				{
					datetimeFormat = val.Value;
				}

				if (val.Name.Contains("DateTimeFormatDateFormatList"))
				{
					outputType = (DateTimeType)Enum.Parse(typeof(DateTimeType), val.Value, true);
				}
				else if (val.Name.Equals("DateTimeFormatFormatString", StringComparison.OrdinalIgnoreCase))
				{
					datetimeFormat = val.Value;
				}
			}
		}

        /// <summary>
        /// Validates the configuration of the presenter
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Validate()
        {
            // Only the custom view has a pattern to check, so no other type ever yields errors.
            if (outputType == DateTimeType.CustomFormat)
			{
				var success = ValidateFormatString(datetimeFormat);

				if (!success)
				{
					if (string.IsNullOrWhiteSpace(datetimeFormat))
					{
						yield return new KeyValuePair<string, string>("DateTime format", "Format pattern must not be empty.");
					}
					else if (!success)
					{
						yield return new KeyValuePair<string, string>("DateTime format", "Format pattern is not valid.");
					}
				}
			}
        }

        #endregion
        #region Static helpers

        /// <summary>
        /// Extract the date content from a string
        /// </summary>
        public static string ExtractDateTimeContent(String date, DateTimeType type, string formatString)
        {
            if (date == null)
            {
                return null;
            }

            // Parsing uses the current thread culture, and values without a zone are treated as
            // local time.
            var format = Thread.CurrentThread.CurrentCulture;
            DateTime dt;
            if (!DateTime.TryParse(date, format, DateTimeStyles.AssumeLocal, out dt))
            {
                return string.Empty;
            }

            return GetDateFromType(dt, type, formatString);
        }

        /// <summary>
        /// Get a specific portion of a date format
        /// </summary>
        public static string GetDateFromType(DateTime dt, DateTimeType type, string formatString)
        {
            // Full, time and date views use current-culture formatting, the year is plain digits,
            // weekday and month come from resources, and custom patterns use the invariant
            // culture. A custom view with an empty pattern falls through to null.
            switch (type)
            {
                case DateTimeType.DateTime:
                    return dt.ToString();
                case DateTimeType.DayOfWeek:
                    return GetDayOfWeek((int)dt.DayOfWeek);
                case DateTimeType.Time:
                    return dt.ToShortTimeString();
                case DateTimeType.Date:
                    return dt.ToShortDateString();
                case DateTimeType.Year:
                    return dt.Year.ToString();
                case DateTimeType.Month:
                    return GetMonth(dt.Month);
                case DateTimeType.CustomFormat:
                    if (!string.IsNullOrEmpty(formatString))
                    {
                        return dt.ToString(formatString, CultureInfo.InvariantCulture);
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Get the name of a specific day of the week
        /// </summary>
        private static string GetDayOfWeek(int day)
        {
            // Maps DayOfWeek numbers, Sunday as 0 through Saturday as 6, to the seven resources in
            // order; any other number returns its digits.
            switch (day)
            {
                case 0:
                    return Resources.Charts_DOW_YK0_1;
                case 1:
                    return Resources.Charts_DOW_YK0_2;
                case 2:
                    return Resources.Charts_DOW_YK0_3;
                case 3:
                    return Resources.Charts_DOW_YK0_4;
                case 4:
                    return Resources.Charts_DOW_YK0_5;
                case 5:
                    return Resources.Charts_DOW_YK0_6;
                case 6:
                    return Resources.Charts_DOW_YK0_7;
            }
            return day.ToString();
        }

        /// <summary>
        /// Get Month by count
        /// </summary>
        private static string GetMonth(int month)
        {
            // Months 1 through 12 map to the twelve resources in order; any other number returns
            // its digits.
            switch (month)
            {
                case 1:
                    return Resources.Charts_YK0_1;
                case 2:
                    return Resources.Charts_YK0_2;
                case 3:
                    return Resources.Charts_YK0_3;
                case 4:
                    return Resources.Charts_YK0_4;
                case 5:
                    return Resources.Charts_YK0_5;
                case 6:
                    return Resources.Charts_YK0_6;
                case 7:
                    return Resources.Charts_YK0_7;
                case 8:
                    return Resources.Charts_YK0_8;
                case 9:
                    return Resources.Charts_YK0_9;
                case 10:
                    return Resources.Charts_YK0_10;
                case 11:
                    return Resources.Charts_YK0_11;
                case 12:
                    return Resources.Charts_YK0_12;
            }
            return month.ToString();
        }
        #endregion


			/// <summary>
			/// A fixed fragment for this presenter's help topic, while HelpURL is assigned from
			/// outside and read when the help link is rendered.
			/// </summary>
			public string HelpURLFragment
			{
				get { return "OrionCorePHValidFormatsCustomTableData"; }
			}


			public string HelpURL
			{
				get;
				set;
			}
    }
}
