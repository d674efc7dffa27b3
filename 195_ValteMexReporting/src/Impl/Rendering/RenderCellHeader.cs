using System.Linq;
using System.Web;
using System.Web.UI;
using ValteMex.Reporting.Extensions;
using ValteMex.Reporting.Models;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Layout;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Reporting.Models.Timing;
using ValteMex.Reporting.Properties;

namespace ValteMex.Reporting.Impl.Rendering
{
    /// <summary>
    /// Utility to simplify header rendering for various cell types
    /// </summary>
    [UseByCoreOnly]
    public static class RenderCellHeader
    {
        /// <summary>
        /// Renders a cell title to the HTML writer in the proper format and style (useful for people implementing new cell types)
        /// </summary>
        /// <param name="writer">The buffer to write the header to</param>
        /// <param name="context">The contet of the render operation (typically passed to <see cref="ICellRendererFactory"/>)</param>
        /// <param name="cell">The cell being rnedered</param>
        /// <param name="title">The overridden title of the cell</param>
        /// <param name="subTitle">The overridden subtitle of the cell</param>
        public static void Render(HtmlTextWriter writer, IReportContext context, SectionCell cell, string title, string subTitle)
        {
            // A missing list or an unmatched RefId gives a null source or timeframe, and the
            // overload below then leaves that part out of the header.
            DataSource source = (context.Configuration.DataSources ?? Enumerable.Empty<DataSource>()).FirstOrDefault(x => x.RefId == cell.DataSelectionRefId);
            TimeFrame timeframe = (context.Configuration.TimeFrames ?? Enumerable.Empty<TimeFrame>()).FirstOrDefault(x => x.RefId == cell.TimeframeRefId);
            Render(writer, source, timeframe, cell, title, subTitle);
        }

        /// <summary>
        /// Renders a cell title to the HTML writer in the proper format and style (useful for people implementing non-legacy cell provider types)
        /// </summary>
        /// <param name="writer">The buffer to write the header to</param>
        /// <param name="source">The source used by this cell</param>
        /// <param name="timeframe">The timeframe used by this cell</param>
        /// <param name="cell">The cell being rnedered</param>
        /// <param name="title">The overridden title of the cell</param>
        /// <param name="subTitle">The overridden subtitle of the cell</param>
        public static void Render(HtmlTextWriter writer, DataSource source, TimeFrame timeframe, SectionCell cell, string title, string subTitle)
        {
            // The outer header div is closed after the title row; the subtitle and the edit hint
            // are written after it, outside the header.
            writer.Write("<div class='sw-rpt-cell-header'>");

            const string idTemplate = "<div>{0}</div>";
            const string headerSidebar = "<span class='sw-rpt-cell-source'>{0}</span>";

            // The title is HTML-encoded here. The resource format strings below receive pre-built
            // markup, so they must not be encoded again.
            string titleText = string.IsNullOrWhiteSpace(title) ? string.Empty : string.Format("<span class='sw-rpt-cell-title'>{0}</span>", HttpUtility.HtmlEncode(title));
            string sourceText = string.Empty;
            if (source != null && !string.IsNullOrWhiteSpace(source.Name))
            {
                sourceText = string.Format(headerSidebar, HttpUtility.HtmlEncode(source.Name));
            }

            string timeText = string.Empty;
            if (timeframe != null && !string.IsNullOrWhiteSpace(timeframe.DisplayName))
            {
                // The timeframe shows only when DisplayName is set, yet the text shown comes from
                // FormatTimeFrame, not DisplayName.
                timeText = string.Format(headerSidebar, HttpUtility.HtmlEncode(timeframe.FormatTimeFrame()));
            }

            // These four branches pick the resource template by which of source and time are
            // present. Each template takes a different number of arguments: 2, 2 and 3.
            if (string.IsNullOrEmpty(sourceText) && string.IsNullOrEmpty(timeText))
            {
                writer.Write(string.Format(idTemplate, titleText));
            }
            else if (!string.IsNullOrEmpty(sourceText) && string.IsNullOrEmpty(timeText))
            {
                writer.Write("<div>");
                writer.Write(Resources.ReportingLIBCODE_TM0_1, titleText, sourceText);
                writer.Write("</div>");
            }
            else if (string.IsNullOrEmpty(sourceText) && !string.IsNullOrEmpty(timeText))
            {
                writer.Write("<div>");
                writer.Write(Resources.ReportingLIBCODE_TM0_2, titleText, timeText);
                writer.Write("</div>");
            }
            else
            {
                writer.Write("<div>");
                writer.Write(Resources.ReportingLIBCODE_TM0_3, titleText, sourceText, timeText);
                writer.Write("</div>");
            }

            writer.Write("</div>");

            if (!string.IsNullOrWhiteSpace(subTitle))
            {
                writer.Write("<div><span class='sw-rpt-cell-subtitle'>");
                writer.WriteEncodedText(subTitle);
                writer.Write("</span></div>");
            }

            // The hint appears whenever a source or timeframe object was found, even if its name
            // was blank and nothing showed in the header.
            if (source != null || timeframe != null)
            {
                // The edit-only class hides this hint outside edit mode, which is handled by the
                // stylesheet, not here.
                writer.Write(string.Format("<span  class='sw-rpt-edit-only sw-suggestion sw-suggestion-info'><span class='sw-suggestion-icon'></span>{0}</span>", Resources.ReportingLIBCODE_TM0_4));
            }


        }

        /// <summary>
        /// Stores the title and subtitle of the cell in the export properties
        /// </summary>
        /// <param name="fmt">The export format to store changed named ranges into</param>
        /// <param name="context">The report itself</param>
        /// <param name="cell">The cell being updated</param>
        /// <param name="title">The title to overlay</param>
        /// <param name="subTitle">The subtitle to overlay</param>
        public static void SetExportProperties(InterimExportFormat fmt, IReportContext context, SectionCell cell, string title, string subTitle)
        {
            // With a blank title, no Title property is written at all, even when a source or
            // timeframe exists.
            if (!string.IsNullOrWhiteSpace(title))
            {
                string sourceText = string.Empty;
                // The source is looked up through context.GetDataSource here, while the HTML
                // Render overload scans Configuration.DataSources.
                DataSource source = context.GetDataSource(cell.DataSelectionRefId);
                if (source != null && !string.IsNullOrWhiteSpace(source.Name))
                {
                    sourceText = source.Name;
                }

                TimeFrame timeframe = (context.Configuration.TimeFrames ?? Enumerable.Empty<TimeFrame>()).FirstOrDefault(x => x.RefId == cell.TimeframeRefId);
                string timeText = string.Empty;
                if (timeframe != null && !string.IsNullOrWhiteSpace(timeframe.DisplayName))
                {
                    // The export uses DisplayName raw, while the HTML header uses FormatTimeFrame,
                    // so the two texts can differ.
                    timeText = timeframe.DisplayName;
                }

                // Check the source whether or not we have one to add to the name
                string output;
                if (string.IsNullOrEmpty(sourceText) && string.IsNullOrEmpty(timeText))
                {
                    output = title;
                }
                else if (!string.IsNullOrEmpty(sourceText) && string.IsNullOrEmpty(timeText))
                {
                    // Plain text is used here with no HTML encoding, since this goes into export
                    // properties rather than markup.
                    output = string.Format(Resources.ReportingLIBCODE_TM0_1, title, sourceText);
                }
                else if (string.IsNullOrEmpty(sourceText) && !string.IsNullOrEmpty(timeText))
                {
                    output = string.Format(Resources.ReportingLIBCODE_TM0_2, title, timeText);
                }
                else
                {
                    output = string.Format(Resources.ReportingLIBCODE_TM0_3, title, sourceText, timeText);
                }

                fmt.Properties["Title"] = output;
            }

            if (!string.IsNullOrWhiteSpace(subTitle))
            {
                fmt.Properties["Subtitle"] = subTitle;
            }
        }
    }
}
