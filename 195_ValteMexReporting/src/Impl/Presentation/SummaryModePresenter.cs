/*
 * Formats a date cell's text according to a summarize mode read from configuration values, so a
 * grouped date shows as, for example, only a day, a month and year, or a quarter number. The
 * constructor loads the mode from its default values. TransmuteAndAnnotate then parses the cell's
 * transformed value as a date and rewrites the text. Its other render, reset and validation
 * members do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using ValteMex.Internationalization.Extensions;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Presentation
{
    internal class SummaryModePresenter: IDataPresenter, IReportSubContext
    {
        public FieldRef[] RequiredProperties { get; private set; }
        public Tuple<int, int> MinimumDimentions { get; private set; }

        public static readonly string PresenterId = "valtemex.reporting.text.summarizedate";

        public static readonly string DataSummarizeModeContextName = "DataSummarizeMode";

        /// <summary>
        /// Stays at its default enum value when no config entry names the mode, and Reset does not
        /// clear it.
        /// </summary>
        private DataSummarizeMode _dataSummarizeMode;

        public SummaryModePresenter(IEnumerable<ContextValue> defValues)
        {
            Load(defValues);
        }

        public int RenderOrder { get { return 0x70070000; } }

        public void TransmuteAndAnnotate(IRenderCellContext host, PresentedText text, IDataPresenterValues values)
        {
            DateTime date;
            // Set before parsing, so even text that is not a date leaves here flagged as not
            // encoded.
            text.IsEncoded = false;
            // Parsing goes through the value's string form and the current culture; text that is
            // not a date keeps its original content.
            if (!DateTime.TryParse(values.TransformedValue.ToString(), out date))
            {
                return;
            }

            switch (_dataSummarizeMode)
            {
                case DataSummarizeMode.ByHour:
                    text.Text = string.Format("{0} {1}", date.ToShortDateString(), date.ToShortTimeString());
                    break;
                case DataSummarizeMode.ByDay: 
                    text.Text = date.ToShortDateString();
                    break;
                case DataSummarizeMode.ByWeek:
                    // Week number from the current culture's calendar, week rule and first day of
                    // week, without the year.
                    text.Text = System.Globalization.DateTimeFormatInfo.CurrentInfo.Calendar.GetWeekOfYear(date, System.Globalization.DateTimeFormatInfo.CurrentInfo.CalendarWeekRule, System.Globalization.DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek).ToString();
                    break;
                case DataSummarizeMode.ByMonth:
                    text.Text = date.ToString("MMMM yyyy");
                    break;
                case DataSummarizeMode.ByQuarter: 
                    // Quarter from month: month 5 gives (4 / 3) + 1 = 2, and month 12 gives 4.
                    text.Text = ((date.Month - 1) / 3 + 1).ToString();
                    break;
                case DataSummarizeMode.ByYear: 
                    text.Text = date.Year.ToString(); break;
                case DataSummarizeMode.ByDayOfWeek:
                    text.Text = date.ToString("dddd");
                    break;
                // Reached by NoDataSummarization and by any parsed value that matches none of the
                // cases above.
                default:
                    text.Text = date.ToString();
                    break;
            }
        }

        public void Load(IEnumerable<ContextValue> values)
        {
            if (values == null)
                return;
            // Only the first entry whose name matches, ignoring case, is used.
            var result = values.FirstOrDefault(v => v.Name.Equals(DataSummarizeModeContextName, StringComparison.OrdinalIgnoreCase));
            if (result != null)
            {
                // Enum.TryParse is case-sensitive here and also accepts numeric strings; on
                // failure the mode becomes NoDataSummarization rather than staying at TryParse's
                // default value.
                if (!Enum.TryParse<DataSummarizeMode>(result.Value, out _dataSummarizeMode))
                {
                    _dataSummarizeMode = DataSummarizeMode.NoDataSummarization;
                }
            }            
        }

        public void Reset()
        {
        }

        public IEnumerable<KeyValuePair<string, string>> Validate()
        {
            return null;
        }

        public void PreRenderInitialize(IRenderContext host, bool forEdit)
        {
        }

        public void RenderCellStart(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
        {
        }

        public void RenderCellEnd(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
        {
        }

        public bool RenderEditUI(IRenderContext host, HtmlTextWriter control, string prefix)
        {
            return false;
        }
    }
}
