/*
 * Formats numeric report cells as values in a chosen data unit. Load reads the settings, then
 * resolves through the repository a measurement, its scale provider, a source unit and an optional
 * target unit. With a target unit, each value is converted by one cached delegate; without one,
 * the scaler picks a unit per value. TransmuteAndAnnotate uses that resolved state and leaves the
 * cell alone when nothing was resolved. The edit UI shows either a read-only summary with hidden
 * fields that carry the settings back into Load, or empty selects that client script fills from
 * JsDataUnitMap and JsInit.
 */
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Globalization;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Core.Reporting.Presenters.Text
{
	public class DataUnitPresenter : IDataPresenter, IReportSubContext
	{
		#region Constants

		/// <summary>
		/// LocateDataUnitKey matches refs against this id to find this presenter's settings.
		/// </summary>
		public const string PresenterId = "orion.core.text.dataunit";

		const string ParamUnitPrefixId  = "UnitPrefixId";
		const string ParamUnitSuffixIn  = "UnitSuffixIn";
		const string ParamUnitSuffixOut = "UnitSuffixOut";
		const string ParamDecimalPlaces = "DecimalPlaces";
		const string ParamUnitHideDetails = "HideDetails";

		#endregion Constants

		#region FieldRefs

		DataMeasurement _measurement;
		string          _prefixId;
		string          _suffixIn;
		string          _suffixOut;
		bool            _hideDetails = false;
		IMeasurementScale _scaler;

		/// <summary>
		/// Non-null only when both the source and the target unit were resolved; null makes
		/// TransmuteAndAnnotate auto-scale instead.
		/// </summary>
		Func<double, double> _scaleFn;
		DataUnit _scaleTo;
		DataUnit _scaleFrom;

		int _decimalPlaces = 2;

		/// <summary>
		/// Shared by every auto-scaled cell: Load sets its DataUnitId to the source unit, and
		/// RenderAsStringAuto puts that unit back after each use.
		/// </summary>
		DataObservation _observation = new DataObservation();
		IDataMeasurementRepository _measureRepo;

		#endregion FieldRefs

		#region Static Methods

		/// <summary>
		/// Returns the UnitPrefixId value of the first ref with this presenter's id, matching the
		/// name ignoring case. It returns null when refs is null, when no ref matches, when the
		/// match has no values, or when the parameter is absent; later matching refs are never
		/// examined.
		/// </summary>
		internal static string LocateDataUnitKey(IEnumerable<PresenterRef> refs)
		{
			if(null == refs)
			{
				return null;
			}

			var pres = refs.FirstOrDefault((x) => x.PresenterId == PresenterId );

			if(pres != null && pres.Values != null)
			{
				var cv = pres.Values.FirstOrDefault((x) => ParamUnitPrefixId.Equals(x.Name, StringComparison.OrdinalIgnoreCase));

				if(cv != null)
				{
					return cv.Value;
				}
			}

			return null;
		}

		#endregion Static Methods

		#region Construction  

		/// <summary>
		/// Creates the presenter with default values.
		/// </summary>
		public DataUnitPresenter(IEnumerable<ContextValue> defValues, IDataMeasurementRepository measureRepository)
		{
			if(null == measureRepository)
			{
				throw new ArgumentNullException("measureRepository");
			}

			_measureRepo = measureRepository;
			// With no defaults Load still runs, and its finally block clears all scaling state, so
			// the presenter stays inert until it is configured.
			Load(defValues ?? Enumerable.Empty<ContextValue>());
		}

		#endregion Construction  

		#region IDataPresenter Members

		public FieldRef[] RequiredProperties
		{
			get { return null; }
		}

		public Tuple<int, int> MinimumDimentions
		{
			get { return (null); }
		}

		public int RenderOrder
		{
			get { return 1879506944; }
		}

		/// <summary>
		/// The unit script and the serialized unit map are registered only for editing; rendering a
		/// report needs neither.
		/// </summary>
		public void PreRenderInitialize(IRenderContext host, bool forEdit)
		{
			if (forEdit == false)
			{
				return;
			}
			host.IncludeFile("/Orion/Reports/js/ReportDataUnits.js");

			var finalJs = "SW.Core.namespace('SW._pg').DataUnitMap = " + JsDataUnitMap();
			host.IncludeJavascriptContent(finalJs);
		}

		public void TransmuteAndAnnotate(IRenderCellContext host, PresentedText text, IDataPresenterValues values)
		{
			var obj = values.TransformedValue;

			// Nulls, DBNull and an unresolved configuration leave the existing text untouched.
			if (null == obj || _scaler == null || obj is DBNull)
			{
				return;
			}

			var val = Convert.ToDouble(obj);

			// NaN stops here because formatting it would not yield a number.
			if (double.IsNaN(val))
			{
				return;
			}

			text.Text = (null == _scaleFn) ? RenderAsStringAuto(val) : RenderAsStringFixed(val);
		}

		public void RenderCellStart(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
		{
			// Nothing.
		}
		public void RenderCellEnd(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
		{
			// Nothing.
		}

		public bool RenderEditUI(IRenderContext host, HtmlTextWriter control, string prefix)
		{
			control.WriteLine("<div>");

			control.WriteLine("<div><table>");

			// _hideDetails becomes true only at the end of a Load that resolved the measurement,
			// so _measurement is non-null in this branch.
			if(_hideDetails)
			{
				control.WriteLine("<tr><td>");

				control.WriteEncodedText(TokenSubstitution.Parse(_measurement.DisplayNameToken));
				control.WriteLine("<br />");

				// A null _scaleTo means no fixed output unit, so values are auto-scaled.
				if(null == _scaleTo)
				{
					control.WriteEncodedText(Resources.WEBDATA_ZT0_5);
				}
				else
				{
					control.WriteEncodedText(string.Format("{0} {1}.", Resources.WEBDATA_ZT0_6, TokenSubstitution.Parse(_scaleTo.DisplayNameToken)));
				}

				control.WriteBeginTag("a");
				control.WriteAttribute("href", "#");
				// The link sets the hidden flag to false and submits the form, so the next Load
				// shows the full selectors.
				control.WriteAttribute("onclick", string.Format("var elm = $('#{0}_HideDetails'); elm.val('false'); elm[0].form.submit(); return false;", prefix));
				control.WriteAttribute("class",   "sw-link-tiny");
				control.Write('>');

				control.WriteEncodedText(" - show details");

				control.WriteEndTag("a");

				// These hidden fields post the current settings back so they survive the round
				// trip while the selectors are hidden.
				RenderHidden(control, ParamUnitPrefixId, _prefixId, prefix);
				RenderHidden(control, ParamUnitSuffixIn, _suffixIn, prefix);
				RenderHidden(control, ParamUnitSuffixOut, _suffixOut, prefix);
				RenderHidden(control, ParamUnitHideDetails, "true", prefix);

				control.WriteLine("</td></tr>");
			}
			else
			{
				// The selects below are rendered empty; the registered script fills them and
				// preselects the current prefix and suffixes.
				JsInit(host, prefix);

				control.WriteLine("<tr><th>{0}</th><td>", Resources.WEBDATA_ZT0_1);
				RenderEmptySelect(control, ParamUnitPrefixId, prefix); 
				control.WriteLine("</td></tr><tr><th>{0}</th><td>", Resources.WEBDATA_ZT0_2);
				RenderEmptySelect(control, ParamUnitSuffixIn, prefix);
				control.WriteLine("</td></tr><tr><th>{0}</th><td>", Resources.WEBDATA_ZT0_3);
				RenderEmptySelect(control, ParamUnitSuffixOut, prefix);
				control.WriteLine("</td></tr>");
			}

			// Offers 0 to 4 decimal places, with 0 shown using the GroupBy_none resource. A loaded
			// value above 4 matches no option, so none is marked selected.
			control.WriteLine("<tr><th>" + Resources.WEBDATA_ZT0_4 + "</th><td> <select name='" + HttpUtility.HtmlAttributeEncode(prefix + "_DecimalPlaces") + "'>");

			foreach(var opt in Enumerable.Range(0, 5))
			{
				control.WriteBeginTag("option");
				control.WriteAttribute("value", opt.ToString(CultureInfo.InvariantCulture));

				if(_decimalPlaces == opt)
				{
					control.Write(" selected");
				}

				control.Write('>');

				if (0 == opt)
				{
					control.WriteEncodedText(Resources.GroupBy_none);
				}
				else
				{
					control.WriteEncodedText(opt.ToString(CultureInfo.InvariantCulture));
				}

				control.WriteEndTag("option");
			}

			control.WriteLine("</select></td></tr>");
			control.WriteLine("</table></div>");

			return true;
		}

		///<summary>
		/// Convenience method for rendering a cached hidden field.
		///</summary>
		private void RenderHidden(HtmlTextWriter writer, string name, string value, string prefix)
		{
			writer.WriteBeginTag("input");
			writer.WriteAttribute("type", "hidden");
			writer.WriteAttribute("name", prefix + "_" + name);
			writer.WriteAttribute("value", value);
			// The id swaps '$' for '_' so scripts can find the element, while the name keeps the
			// raw prefix for posting.
			writer.WriteAttribute("id", (prefix + "_" + name).Replace('$', '_'));
			writer.Write('/');
			writer.Write('>');
		}

		private void RenderEmptySelect(HtmlTextWriter writer, string name, string prefix)
		{
			writer.WriteBeginTag("select");
			writer.WriteAttribute("name", prefix + "_" + name);
			writer.WriteAttribute("id",   (prefix + "_" + name).Replace('$','_'));
			writer.Write('>');
			writer.WriteEndTag("select");
		}

		/// <summary>
		/// Clears the resolved state and sets decimal places to 0. The prefix and suffix strings
		/// remain, so a later Load with no values would keep them.
		/// </summary>
		public void Reset()
		{
			this._measurement = null;
			this._decimalPlaces = 0;
			this._scaleTo = null;
			this._scaleFrom = null;
			this._scaler = null;
			this._scaleFn = null;
		}

		#endregion IDataPresenter Members

		#region json, formatting, and load Methods

		///<summary>
		/// Renders a string representation of the value via the fixed scaler.
		///</summary>
		internal string RenderAsStringFixed(double v)
		{
			var scaleTo = this._scaleTo;

			// The cached delegate converts from the source to the target unit. If it maps 1536 to
			// 1.5, two decimal places print "1.50" under the current culture, and that text is
			// inserted into the target unit's format token.
			v = _scaleFn(v);

			int maxDecimals    = (_decimalPlaces < 0) ? 0 : _decimalPlaces;
			string printValue  = v.ToString("F" + maxDecimals);

			return string.Format(TokenSubstitution.Parse(scaleTo.FormatToken), printValue);
		}

		///<summary>
		/// Renders a string representation of the value via the auto scaler.
		///</summary>
		internal string RenderAsStringAuto(double v)
		{
			// The value goes into the shared observation. The scaler chooses a unit for it, and
			// Scale then rewrites the observation, whose Value is read afterwards.
			_observation.Value = v;

			var scaleTo = this._scaler.GetAppropriateDataUnit(_observation);

			_scaler.Scale(_observation, _measurement.UnitIdPrefix + "/" + scaleTo.UnitIdSuffix);

			int maxDecimals    = (_decimalPlaces < 0) ? 0 : _decimalPlaces;
			string printValue  = _observation.Value.ToString("F" + maxDecimals);
			string formatToken = TokenSubstitution.Parse(scaleTo.FormatToken);

			// Reset to the original value and unit incase the presenter instance is re-used.
			_observation.DataUnitId = _measurement.UnitIdPrefix + "/" + _scaleFrom.UnitIdSuffix;

			return string.Format(formatToken, printValue);
		}

		/// <summary>
		/// Recognized names are matched ignoring case, later duplicates overwrite earlier ones, and
		/// unknown names are ignored. A DecimalPlaces value that does not parse or is negative
		/// becomes 0. The finally block runs on every early return and either clears all scaling
		/// state or points the observation at the source unit.
		/// </summary>
		public void Load(IEnumerable<ContextValue> values)
		{
			try
			{
				if(null == values)
				{
					return;
				}

				bool skipDetails = false;

				// The flag stays false until every lookup succeeds, so a summary is never shown
				// for a configuration that did not resolve.
				this._hideDetails = false;

				foreach(var val in values)
				{
					if (ParamUnitPrefixId.Equals(val.Name, StringComparison.OrdinalIgnoreCase))
					{
						this._prefixId = val.Value;
					}
					else if (ParamUnitSuffixIn.Equals(val.Name, StringComparison.OrdinalIgnoreCase))
					{
						this._suffixIn = val.Value;
					}
					else if (ParamUnitSuffixOut.Equals(val.Name, StringComparison.OrdinalIgnoreCase))
					{
						this._suffixOut = val.Value;
					}
					else if (ParamDecimalPlaces.Equals(val.Name, StringComparison.OrdinalIgnoreCase))
					{
						if (int.TryParse(val.Value, out this._decimalPlaces) == false)
						{
							this._decimalPlaces = 0;
						}
						if(this._decimalPlaces < 0)
						{
							this._decimalPlaces = 0;
						}
					}
					else if(ParamUnitHideDetails.Equals(val.Name, StringComparison.OrdinalIgnoreCase))
					{
						skipDetails = "true".Equals(val.Value, StringComparison.OrdinalIgnoreCase);
					}
				}

				this._scaler    = null;
				this._scaleTo   = null;
				this._scaleFrom = null;
				this._scaleFn   = null;

				// A prefix and an input suffix are both required; the output suffix is optional.
				if(string.IsNullOrWhiteSpace(_prefixId) || string.IsNullOrWhiteSpace(_suffixIn))
				{
					return;
				}

				_measurement = _measureRepo.GetRef(_prefixId);

				if(null == _measurement)
				{
					return;
				}

				_scaler = _measurement.ScaleProvider;

				if(null == _scaler)
				{
					return;
				}

				// To verify _suffixIn, and also for setting the observation DataUnitId.
				_scaleFrom = _measurement.Units.FirstOrDefault((x) => StringComparer.OrdinalIgnoreCase.Equals(_suffixIn, x.UnitIdSuffix));

				// An input suffix unknown to the measurement disables the presenter, through
				// _scaler being null in the finally block.
				if(null == _scaleFrom)
				{
					_scaler = null;
					return;
				}

				// A missing or unmatched output suffix leaves _scaleTo null, which selects
				// auto-scaling.
				_scaleTo = _measurement.Units.FirstOrDefault((x) => StringComparer.OrdinalIgnoreCase.Equals(_suffixOut, x.UnitIdSuffix));

				if(null != _scaleFrom && null != _scaleTo)
				{
					_scaleFn = _scaler.GetScaleDelegate(_scaleFrom, _scaleTo);         
				}

				this._hideDetails = skipDetails;
			}
			finally
			{
				if (_scaler == null || _measurement == null)
				{
					this._scaler             = null;
					this._scaleTo            = null;
					this._scaleFrom          = null;
					this._scaleFn            = null;
					this._observation.DataUnitId = null;
					this._hideDetails        = false;
				}
				else if (_scaleFrom != null)
				{
					this._observation.DataUnitId = _measurement.UnitIdPrefix + "/" + _scaleFrom.UnitIdSuffix;
				}
			}
		}

		/// <summary>
		/// Validates the configuration of the presenter
		/// </summary>
		public IEnumerable<KeyValuePair<string, string>> Validate()
		{
			// Reports an error whenever no scaler or source unit was resolved, including the
			// unconfigured state.
			if(_scaler == null || _scaleFrom == null)
			{
				yield return new KeyValuePair<string, string>("Data Unit", "Base metric needs to be selected.");
			}
		}

		/// <summary>
		/// Renders a string representing a javascript array of DataMeasurements.
		/// Javascript code consumes it a jsonp object.
		/// </summary>
		public string JsDataUnitMap()
		{
			// Produces a JavaScript array literal of measurements ordered by display name, such as
			// [{ 'name': 'N', 'value': 'p', 'children': [{ 'name': 'U', 'value': 's' }]}]. Units
			// keep repository order, and every string is escaped for single-quoted JavaScript.
			var sb = new StringBuilder();
			sb.Append("[");

			var bFirst = true;

			foreach (var entry in _measureRepo.Measurements.Select((x) => new { text = TokenSubstitution.Parse(x.DisplayNameToken), m = x }).OrderBy((x) => x.text))
			{
				if (bFirst)
				{
					bFirst = false;
				}
				else
				{
					sb.AppendLine(",");
				}

				sb.AppendFormat
				(
					"{{ 'name': '{0}', 'value': '{1}', 'children': ["
					, HttpUtility.JavaScriptStringEncode(entry.text)
					, HttpUtility.JavaScriptStringEncode(entry.m.UnitIdPrefix)
				);

				var bFirst2 = true;

				foreach (var u in entry.m.Units)
				{
					if (bFirst2)
					{
						bFirst2 = false;
					}
					else
					{
						sb.Append(", ");
					}

					sb.AppendFormat
					(
						"{{ 'name': '{0}', 'value': '{1}' }}"
						, HttpUtility.JavaScriptStringEncode(TokenSubstitution.Parse(u.DisplayNameToken))
						, HttpUtility.JavaScriptStringEncode(u.UnitIdSuffix)
					);
				}

				sb.AppendLine("]}");
			}

			sb.Append("]");

			return sb.ToString();
		}

		public void JsInit(IRenderContext host, string prefix)
		{
			// Once the document is ready, this calls InitUnits with the field prefix and the
			// current prefix, input and output suffixes, each escaped for JavaScript.
			var js = string.Format
			(
				"$(function(){{ SW.Core.namespace('SW._pg').InitUnits('{0}','{1}','{2}','{3}'); }});"
				, HttpUtility.JavaScriptStringEncode(prefix)
				, HttpUtility.JavaScriptStringEncode(_prefixId)
				, HttpUtility.JavaScriptStringEncode(_suffixIn)
				, HttpUtility.JavaScriptStringEncode(_suffixOut)
			);

			host.IncludeJavascriptContent(js);
		}



		#endregion json Methods
	}
}
