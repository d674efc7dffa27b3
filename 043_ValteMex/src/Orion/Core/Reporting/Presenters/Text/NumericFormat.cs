/*
 * Reformats the first number found in a cell's text with a user-supplied pattern and keeps the
 * text before and after it. Load reads the pattern and decides whether it is a composite format
 * string or a numeric format string. TransmuteAndAnnotate applies the pattern with the current
 * culture. RenderEditUI shows an input for the pattern, a help link and any messages from
 * Validate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Web;
using System.Web.UI;
using ValteMex.Orion.Core.Strings;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting.Presenters.Text
{
	public class NumericFormat : IDataPresenter, IReportSubContext, IDataPresenterHelpURLProvider
	{
		public const string PresenterId = "orion.core.text.numericformat";

		public const string ParamNumericFormat = "NumericFormat";
		/// <summary>
		/// Default pattern, used until Load sees a NumericFormat value and again after Reset.
		/// </summary>
		private string _numericFormat = "0.00";
		/// <summary>
		/// True when the pattern contains "{0", as in "{0:N1} ms", so formatting goes through
		/// String.Format instead of double.ToString.
		/// </summary>
		private bool _useStringFormat;

		public FieldRef[] RequiredProperties => null;

		public Tuple<int, int> MinimumDimentions => null;

		public int RenderOrder => 1879506944;

		public NumericFormat(IEnumerable<ContextValue> defValues)
		{
			this.Load(defValues ?? Enumerable.Empty<ContextValue>());
		}

		public void PreRenderInitialize(IRenderContext host, bool forEdit)
		{

		}

		public void TransmuteAndAnnotate(IRenderCellContext host, PresentedText text, IDataPresenterValues values)
		{
			var contents = ExtractNumericContent(text.Text);
			// Null text, or text with no number that parses, is left untouched.
			if (contents == null) return;

			// Any exception thrown while formatting is swallowed, and the cell keeps its original
			// text.
			try
			{
				double number = contents.Item2;
				string format;
				if (_useStringFormat)
					format = String.Format(CultureInfo.CurrentCulture.NumberFormat, _numericFormat, number);
				else
					format = number.ToString(_numericFormat, CultureInfo.CurrentCulture.NumberFormat);
				// Example: "about 3.14159 ms" with "0.00" becomes "about 3.14 ms", and the rebuilt
				// text is flagged as not HTML-encoded.
				text.Text = (contents.Item1 ?? string.Empty) + format + (contents.Item3 ?? string.Empty);
				text.IsEncoded = false;
			}
			catch (Exception )
			{
			}
		}

		public void RenderCellStart(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
		{
		}

		public void RenderCellEnd(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
		{
		}

		public bool RenderEditUI(IRenderContext host, HtmlTextWriter control, string prefix)
		{
			control.Write("<input type='text' name='" + HttpUtility.HtmlAttributeEncode(prefix + '_' + ParamNumericFormat)
				+ "' value='" + HttpUtility.HtmlAttributeEncode(_numericFormat) + "'>");
			control.Write("<br /><span class='LinkArrow'>»</span><a id='"
				+ HttpUtility.HtmlAttributeEncode(prefix + '_' + "presenter-help-link")
				+ "' class='sw-presenter-help-link' target='_blank' href='" + HelpURL + "'>" + Resources.WEBCODE_RB0_1 + "</a>");

			// Validate is lazy, so Any() runs it and the foreach runs it again; each message is
			// written HTML-encoded and separated by line breaks.
			var issues = Validate() ?? Enumerable.Empty<KeyValuePair<string, string>>();

			if (issues.Any())
			{
				control.Write("<br /><div class='sw-suggestion sw-suggestion-fail'><span class='sw-suggestion-icon'></span>");
				bool first = true;
				foreach (var issue in issues)
				{
					if (!first) control.WriteLine("<br />");
					control.WriteEncodedText(issue.Value);
					first = false;
				}
				control.Write("</div>");
			}
			return true;
		}

		public void Reset()
		{
			_numericFormat = "0.00";
			_useStringFormat = false;
		}

		private bool ValidateFormatString(string s)
		{
			try
			{
				if (String.IsNullOrWhiteSpace(s))
					return false;

				// A sample value is formatted only to see whether formatting throws, and the
				// result is discarded.
				double number = 1234;
				if (_useStringFormat)
					String.Format(CultureInfo.CurrentCulture.NumberFormat, _numericFormat, number);
				else
					number.ToString(_numericFormat, CultureInfo.CurrentCulture.NumberFormat);
				return true;
			}
			catch (Exception )
			{
				return false;
			}
		}

		public void Load(IEnumerable<ContextValue> values)
		{
			foreach (var val in values)
			{
				if (ParamNumericFormat.Equals(val.Name, StringComparison.OrdinalIgnoreCase))
				{
					_numericFormat = val.Value;
					// A null value clears the pattern; the null check keeps Contains from
					// throwing, and Validate then reports the pattern as empty.
					_useStringFormat = (_numericFormat ?? String.Empty).Contains("{0");
				}
			}
		}

		public IEnumerable<KeyValuePair<string, string>> Validate()
		{
			// Yields at most one issue: the empty-pattern message for a blank pattern, otherwise
			// the invalid-pattern message.
			if (!(ValidateFormatString(_numericFormat)))
			{
				if (string.IsNullOrWhiteSpace(_numericFormat))
				{
					yield return new KeyValuePair<string, string>("Number format", "Format pattern must not be empty.");
				}
				else if (!(ValidateFormatString(_numericFormat)))
				{
					yield return new KeyValuePair<string, string>("Number format", "Format pattern is not valid.");
				}
			}
		}

		/// <summary>
		/// Finds the first digit or minus sign, then extends the run over digits, 'e', 'E', '-' and
		/// the culture's decimal separator. It returns the prefix, the parsed value and the suffix,
		/// or null when nothing parses. Example: "Load -12.5%" gives ("Load ", -12.5, "%"). Group
		/// separators end the run, so "1,234" gives 1 with the suffix ",234".
		/// </summary>
		public static Tuple<string, double, string> ExtractNumericContent(string text)
		{
			if (text == null) return null;
			int startIndex = int.MaxValue;
			for (int i = 0, n = text.Length; i < n; i++)
				if (char.IsDigit(text[i]) || text[i] == '-') { startIndex = i; break; }
			if (startIndex == int.MaxValue) return null;
			int endIndex = startIndex + 1;
			for (int i = text.Length; endIndex < i; endIndex++)
				if (!char.IsDigit(text[endIndex]) && text[endIndex] != 'e' && text[endIndex] != 'E'
						&& text[endIndex] != '-'
						&& text[endIndex].ToString() != CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
					break;
			double value;
			// When the run covers the whole string, the full text is parsed as it is, and the
			// prefix and suffix are empty.
			if (startIndex == 0 && endIndex == text.Length)
			{
				if (double.TryParse(text, out value))
					return new Tuple<string, double, string>(String.Empty, value, String.Empty);
			}
			else if (double.TryParse(text.Substring(startIndex, endIndex - startIndex), out value))
				return new Tuple<string, double, string>(
					text.Substring(0, startIndex), value, text.Substring(endIndex, text.Length - endIndex));
			return null;
		}

		public string HelpURLFragment => "OrionCorePHValidFormatsCustomTableData";

		public string HelpURL { get; set; }
	}
}
