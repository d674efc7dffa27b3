using System;
using System.Collections.Generic;
using System.Web.UI;
using ValteMex.Reporting.Models;
using ValteMex.Reporting.Models.Layout;
using System.Linq;
using ValteMex.Reporting.Properties;
namespace ValteMex.Reporting.Impl.Rendering
{
    /// <summary>
    /// Logic for rendering the report and each section within it
    /// </summary>
    internal class RenderLayout
    {
        /// <summary>
        /// The number of pixels between a given column is the report modifies it to be 0 (so no code can rely on a 0, we'll use this const for them). 2013 made it 10px
        /// </summary>
        public const int DefaultColumnGutterPx = 10;

        /// <summary>
        /// The signature for all output
        /// used by tables applications
        /// </summary>
        private const string _sig = "qqp{0}_";

        /// <summary>
        /// The report width in px
        /// </summary>
        internal int ReportWidth { get; set; }

        /// <summary>
        /// The renderer for each cell in the layout
        /// </summary>
        IDictionary<Guid, ReportRenderer.Renderer> _renderers;

        /// <summary>
        /// The context we're building with
        /// </summary>
        internal IReportContext Context { get; set; }

        /// <summary>
        /// The report configuration being rendered
        /// </summary>
        internal Report ReportConfig { get; set; }


        /// <summary>
        /// Preserves the prefixing 
        /// </summary>
        int _prefixOffset = 0;

        /// <summary>
        /// Last gutter, used to keep track of how much to (exclusively) bump up the next coolum when needed
        /// </summary>
        int? _lastGutter = null;

        /// <summary>
        /// Triggers whether we're restricting output to just those cells that equal some id 
        /// </summary>
        bool _restrict = false;

        /// <summary>
        /// The identifier to restrict to, if <see cref="_restrict"/> is true
        /// </summary>
        Guid _restrictId = Guid.Empty;

        /// <summary>
        /// The current section being rendered
        /// </summary>
        Section _section;

        /// <summary>
        /// Create a render layout using just a context and a preallocated page
        /// </summary>
        /// <param name="context">The context of rendering</param>
        /// <param name="reportWidth">Width in pixels</param>
        /// <param name="prefixOffset">An offset to apply to all series - this allows cell specific offsets</param>
        public RenderLayout(IReportContext context, int reportWidth, int prefixOffset)
        {
            // The report width is the base figure from which ComputeWidth derives each percent or
            // shared column width.
            ReportWidth = reportWidth;
            Context = context;
            ReportConfig = context.Configuration;

            _prefixOffset = prefixOffset;
        }

        /// <summary>
        /// Triggers whether we're restricting output to just those cells that equal some id 
        /// </summary>
        public void RestrictToCell(Guid id)
        {
            // An empty id turns restriction off. In that case the frame, header, footer and
            // section tables are emitted normally.
            _restrict = (id != Guid.Empty);
            _restrictId = id;
        }

        /// <summary>
        /// Renders the layout start
        /// </summary>
        /// <param name="writer">Output target</param>
        /// <param name="renderers">The renderer list (at this point only one cell per row is supported</param>
        /// <param name="instanceId">The identifier of this instance</param>
        public void LayoutStart(HtmlTextWriter writer, IDictionary<Guid, ReportRenderer.Renderer> renderers, Guid instanceId)
        {
            _renderers = renderers;

            if (!_restrict)
            {
                // The width is concatenated directly, while the instance id goes through the
                // writer's format argument.
                writer.WriteLine("<div><table class='sw-rpt-frame' sw:id='{0}' style='table-layout: fixed; width: " + ReportWidth + "px;'><tr><td>", instanceId);
                RenderHeader.Render(this, writer);
            }
        }

        /// <summary>
        /// Renders the layout ending
        /// </summary>
        /// <param name="writer">Output target</param>
        public void LayoutEnd(HtmlTextWriter writer)
        {
            if (!_restrict)
            {
                RenderFooter.Render(this, writer);
                writer.WriteLine("</td></tr></table></div>");
            }
        }

        /// <summary>
        /// Begin a section
        /// </summary>
        /// <param name="writer">Target to output to</param>
        /// <param name="section">The section to operate on</param>
        /// <returns>True if it should be rendered</returns>
        public bool SectionStart(HtmlTextWriter writer, Section section)
        {
            // If we are restricting and we can't find the next cell as part of a section, we can move on
            if (_restrict)
            {
                // This skips the whole section when the restricted cell is not in any of its
                // columns.
                if (!section.Columns.SelectMany(x => x.Cells ?? Enumerable.Empty<SectionCell>()).Any(x => x.RefId == _restrictId))
                {
                    return false;
                }
            }

            // A section with no cells at all is skipped, even when it has columns.
            if (section.Columns.Select(x => x.Cells == null ? 0 : x.Cells.Length).Sum() < 1)
            {
                return false;
            }


            if (!_restrict)
            {
                writer.WriteLine("<div><table class='sw-rpt-section' sw:id='{0}' style='table-layout: fixed; width: 100%;'><tr>", section.RefId);
            }

            // Later DoColumn calls read _section to compute widths, so SectionStart must run
            // first.
            _section = section;
            _lastGutter = null;
            return true;
        }

        /// <summary>
        /// End a section
        /// </summary>
        /// <param name="writer"></param>
        public void SectionEnd(HtmlTextWriter writer)
        {
            if (!_restrict)
            {
                writer.WriteLine("</tr></table></div>");
            }
        }

        /// <summary>
        /// Render a column, the primary content of a section
        /// </summary>
        /// <param name="writer">The target buffer to output to</param>
        /// <param name="column">The column being rendered</param>
        public void DoColumn(HtmlTextWriter writer, SectionColumn column)
        {
            // This returns before _lastGutter is updated, so a skipped column adds no gutter.
            if (_restrict && !(column.Cells ?? Enumerable.Empty<SectionCell>()).Any(x => x.RefId == _restrictId))
                return;


            // Widths come from the section and ReportWidth, not from the restricted layout, so a
            // cell keeps its full-report width.
            int? width = ComputeWidth(_section, column);

            string style = "";
            if (width.HasValue)
            {
                style = string.Format("width: {0}px;", width.Value);
            }

            // The last gutter was as a result of this column being rendered (it defines the column to its left)
            if (_lastGutter.HasValue && _lastGutter.Value > 0)
                writer.WriteLine("<td class='sw-rpt-column-gutter' style='width: " + _lastGutter.Value + "px;'><!-- --></td>");

            // In restricted mode a div replaces the td, because no table row surrounds it.
            writer.WriteLine("<{2} class='sw-rpt-column' sw:id='{0}' style='vertical-align: top; {1}'>", column.RefId, style, _restrict ? "div" : "td");

            foreach (var cell in column.Cells ?? Enumerable.Empty<SectionCell>())
            {
                if (_restrict && cell.RefId != _restrictId)
                    continue;

                // Wraps whatever the renderer produces to isolate the content
                writer.WriteLine("<div class='sw-rpt-cell' sw:id='{0}'>", cell.RefId);


                // This throws KeyNotFoundException if LayoutStart was not given a renderer for
                // every rendered cell.
                var rd = _renderers[cell.RefId];
                // The formatted string is discarded, so this line has no effect on output.
                string.Format(_sig, _prefixOffset + rd.Ordinal);
                rd.CellRenderer.Render(null, writer); // Render takes a buffering target, but the new renderers already manage this

                writer.WriteLine("</div>");
            }

            writer.WriteLine(_restrict ? "</div>" : "</td>");
            // SectionStart clears _lastGutter, so the first column of a section gets no leading
            // gutter.
            _lastGutter = column.ColumnGutter ?? DefaultColumnGutterPx;
        }

        /// <summary>
        /// Computes the width of a column (in px) using the specified report width
        /// </summary>
        /// <param name="section">The section being rendered</param>
        /// <param name="column">The section column being rendered</param>
        /// <returns>null if the column is unspecified, else the px width of it</returns>
        internal int? ComputeWidth(Section section, SectionColumn column)
        {
            // Example: a width of 1000 with columns of 300px, 50% and unset, each with the default
            // 10px gutter. Unallocated space is 1000 - 300 - 10 - 10 = 680, so the 50% column gets
            // 340 and the unset column gets floor(0.5*680/1) = 340.
            int width = ReportWidth;

            // A fixed pixel width wins over any percent width set on the same column.
            if (column.PixelWidth != null)
                return column.PixelWidth;

            double unallocatedPixels = width;



            int? toSubtract = null;

            // Only the gutters between columns are subtracted, since the last column's gutter is
            // never applied.
            foreach (var c in section.Columns)
            {
                // Do the gutter first since it's allocated based on last frame
                if (toSubtract != null)
                    unallocatedPixels -= toSubtract.Value;

                // Compute my gutter - compute my width second since it's based on if this section exists
                if (c.PixelWidth != null)
                    unallocatedPixels -= c.PixelWidth.Value;

                toSubtract = c.ColumnGutter ?? DefaultColumnGutterPx;
            }

            if (column.PercentWidth != null)
            {
                // When fixed widths and gutters exceed the report width, percent columns collapse
                // to 0 instead of going negative.
                if (unallocatedPixels < 0)
                    return 0;

                return (int)Math.Floor((column.PercentWidth.Value / 100.0) * unallocatedPixels);
            }

            // If there are percent sized ones, we're going to give your column a fixed size returned (as a floator, the percent extra it deserves).
            double percentRemaining = 100;
            // The unset columns (no pixel or percent width) split the remainder evenly.
            double percentDivisor = section.Columns.Count(x => x.PercentWidth == null && x.PixelWidth == null);
            foreach (var c in section.Columns.Where(x => x.PercentWidth != null))
            {
                percentRemaining -= c.PercentWidth.Value;
            }

            // Percentages summing over 100 give unset columns no width.
            if (percentRemaining < 0)
                return 0;

            double share = ((percentRemaining / 100.0) * unallocatedPixels) / percentDivisor;
            if (share < 0)
                return 0;

            return (int)Math.Floor(share);
        }
    }

    /// <summary>
    /// Renders the footer output of the report
    /// </summary>
    internal static class RenderFooter
    {
        /// <summary>
        /// Renders the footer optionally
        /// </summary>
        /// <param name="parent">The parent object</param>
        /// <param name="writer">The buffer to output to</param>
        public static void Render(RenderLayout parent, HtmlTextWriter writer)
        {
            // Nothing, not even the wrapper div, is written when the footer is missing or hidden.
            var footer = parent.ReportConfig.Footer;
            if (footer == null || !footer.Visible)
                return;


            writer.WriteLine("<div class='sw-rpt-footer'>");

            if (footer.ShowTimestamp)
            {
                // This uses the server's local time and short date format, not the viewer's.
                DateTime now = DateTime.Now;

                var compiledCreated = Resources.ReportingLIBCODE_TM0_7;
                // The comma goes only when custom text will actually follow, matching the
                // condition below.
                var comman = footer.ShowCustomText && !string.IsNullOrWhiteSpace(footer.CustomText) ? "," : string.Empty;

                // The resource text is written raw, not encoded, so it may contain markup.
                writer.Write("<span class='sw-rpt-created'>{0}&nbsp;", compiledCreated);
                writer.WriteEncodedText(string.Format("{0}{1}", now.ToShortDateString(), comman));
                writer.WriteLine("</span>");
            }

            if (footer.ShowCustomText && !string.IsNullOrWhiteSpace(footer.CustomText))
            {
                writer.Write("<span class='sw-rpt-copyright'>");
                writer.WriteEncodedText(footer.CustomText);
                writer.WriteLine("</span>");
            }

            writer.WriteLine("</div>");
        }
    }
}
