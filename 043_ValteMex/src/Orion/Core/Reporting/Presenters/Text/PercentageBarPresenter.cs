/*
 * Replaces a cell's numeric text with its floored percentage and a bar from
 * FormatHelper.GetPercentBarFormat. The bar is driven by an error limit, a warning limit and
 * whether higher values are better. Load parses these three settings from context values.
 * RenderEditUI writes inputs for them plus any messages from Validate, and TransmuteAndAnnotate
 * applies the loaded values to each cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using ValteMex.Orion.Core.Strings;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Orion.Core.Web;
using Math = System.Math;

namespace ValteMex.Orion.Core.Reporting.Presenters.Text
{
	public class PercentageBarPresenter : IDataPresenter, IReportSubContext
	{
		public const string PresenterId = "orion.core.text.percentagebar";

		public const string ParamErrorLimit = "ErrorLimit";
		public const string ParamWarningLimit = "WarningLimit";
		public const string ParamHigherIsBetter = "HigherIsBetter";


		/// <summary>
		/// Threshold values; Validate flags either limit when it is 0 or at least 100.
		/// </summary>
		private double _errorLimit;
		private double _warningLimit;
		private bool _higherIsBetter;

		public FieldRef[] RequiredProperties => null;
		public Tuple<int, int> MinimumDimentions => null;
		public int RenderOrder => 1879506944;


		/// <summary>
		/// The config array goes straight to Load, and a null array leaves the defaults of zero,
		/// zero and false.
		/// </summary>
		public PercentageBarPresenter(ContextValue[] config)
		{
			Load(config);

		}

		public void Load(IEnumerable<ContextValue> values)
		{
			if (values == null) return;

			foreach (var val in values)
			{
				// Every value is parsed as a number, even the checkbox one; an unparsable limit
				// becomes 0, which Validate then reports.
				var res = new double();
				double.TryParse(val.Value, out res);

				if (ParamErrorLimit.Equals(val.Name, StringComparison.OrdinalIgnoreCase))
				{
					_errorLimit = res;
				}

				if (ParamWarningLimit.Equals(val.Name, StringComparison.OrdinalIgnoreCase))
				{
					_warningLimit = res;
				}

				if (ParamHigherIsBetter.Equals(val.Name, StringComparison.OrdinalIgnoreCase))
				{
					// Only "on", in any case, enables it; any other value given for this name
					// turns it off.
					_higherIsBetter = (val.Value.ToLower() == "on") ? true : false;
				}
			}
		}

		public void PreRenderInitialize(IRenderContext host, bool forEdit)
		{
		}

		public void RenderCellEnd(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
		{
		}

		public void RenderCellStart(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
		{
		}

		public bool RenderEditUI(IRenderContext host, HtmlTextWriter control, string prefix)
		{
			control.WriteLine("<div>");

			control.WriteLine("<div><table>");

				control.WriteLine("<tr><th>{0}</th><td>", Resources.PercentageBarPresenter_ErrorLimit);
				// Limits are shown with the current culture's ToString, and the numeric input
				// accepts only digit key presses (char codes 48 to 57).
				this.RenderEmptyInput(control, ParamErrorLimit, prefix, type: "Text", value: this._errorLimit.ToString(), isNumeric: true);
				control.WriteLine("</td></tr>");

				control.WriteLine("<tr><th>{0}</th><td>", Resources.PercentageBarPresenter_WarningLimit);
				this.RenderEmptyInput(control, ParamWarningLimit, prefix, type: "Text", value: this._warningLimit.ToString(), isNumeric: true);
				control.WriteLine("</td></tr>");

				control.WriteLine("<tr><th>{0}</th><td>", Resources.PercentageBarPresenter_HigherIsBetter);
				// For the checkbox, the value argument becomes the checked attribute, and an empty
				// string leaves the attribute out.
				this.RenderEmptyInput(control, ParamHigherIsBetter, prefix, type: "checkbox", value: _higherIsBetter ? "checked" : "");
				control.WriteLine("</td></tr>");

			control.WriteLine("</table></div>");

			// Validate is lazy, so Any() runs it and the foreach runs it again to write each
			// encoded message.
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
			
		}

		public void TransmuteAndAnnotate(IRenderCellContext host, PresentedText text, IDataPresenterValues values)
		{
				// The replacement is HTML markup, so the text is flagged as encoded.
				text.IsEncoded = true;
				var ratio = Convert.ToDouble(text.Text);
				text.Text = string.Format("<table border=\"0\"><tr><td style=\"border: none; width: 35px;\"><b>{0} %</b></td><td style=\"border: none;\">", Math.Floor(ratio));
				text.Text = text.Text + ValteMex.Orion.Core.Web.FormatHelper.GetPercentBarFormat(ratio, this._errorLimit , this._warningLimit, _higherIsBetter) + "</td></tr></table>";
		}

		public IEnumerable<KeyValuePair<string, string>> Validate()
		{
			// Each check yields its own message, so one configuration can produce several; for
			// example, error 90 and warning 80 with higher-is-better reports that critical should
			// be below warning.
			if (_errorLimit == 0 || _errorLimit >= 100)
			{
				yield return new KeyValuePair<string, string>(ParamErrorLimit, Resources.PercentageBar_ErrorLevelOutOfRangeValidationMessage);
			}

			if (_warningLimit == 0 || _warningLimit >= 100)
			{
				yield return new KeyValuePair<string, string>(ParamWarningLimit, Resources.PercentageBar_WarningLevelOutOfRangeValidationMessage);
			}

			if (_errorLimit == _warningLimit)
			{
				yield return new KeyValuePair<string, string>(ParamErrorLimit, Resources.PercentageBar_CriticalThresholdCannotBeEqualTOWarningOne);
			}

			if (_higherIsBetter && _errorLimit > _warningLimit)
			{
				yield return new KeyValuePair<string, string>(ParamErrorLimit, Resources.PercentageBar_CriticalShouldBeLessThanWarning);
			}

			// With lower-is-better, the error limit must not be below the warning limit; for
			// example, error 70 and warning 80 fails here.
			if (!_higherIsBetter && _errorLimit < _warningLimit)
			{
				yield return new KeyValuePair<string, string>(ParamErrorLimit, Resources.PercentageBar_WarningIsGreaterThanCritical);
			}
		}

		private void RenderEmptyInput(HtmlTextWriter writer, string name, string prefix, string type, string value = "", bool isNumeric = false)
		{
			writer.WriteBeginTag("input");
			writer.WriteAttribute("name", prefix + "_" + name);
			// The id is the prefixed name with every '$' replaced by '_', while the name attribute
			// keeps the prefix unchanged.
			writer.WriteAttribute("id", (prefix + "_" + name).Replace('$', '_'));
			writer.WriteAttribute("name", prefix + "_" + name);
			writer.WriteAttribute("type", type);
			if(isNumeric)
			{
				writer.WriteAttribute("onkeypress", "return event.charCode >= 48 && event.charCode <= 57");
			}
			if(!String.IsNullOrEmpty(value))
			{
				if(type == "checkbox")
					writer.WriteAttribute("checked", value);
				else
					writer.WriteAttribute("value", value);
			}
			// The opening tag is closed with '>' and followed by an explicit end tag.
			writer.Write('>');
			writer.WriteEndTag("input");
		}
	}
}
