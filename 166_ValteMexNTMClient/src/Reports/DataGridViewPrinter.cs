/*
 * Prints the visible rows and columns of a DataGridView onto one page, scaling the whole grid down
 * uniformly so that it fits inside the page margins. The printer subscribes to the PrintDocument's
 * BeginPrint and PrintPage events. BeginPrint resets the caches and captures the visible columns
 * in display order and the visible rows. PrintPage measures every cell once in EnsureFullMetrics,
 * picks a scale factor and draws the header and rows in DrawScaledGrid. Cell text longer than
 * WrapCharLimit characters is broken into lines, and WrapStrategy decides whether that wrapping is
 * applied to a whole column or to single cells.
 */
namespace ValteMex.NTM.Client.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Column metrics are keyed by column DisplayIndex and row metrics by row Index. Every page
    /// starts the PrintPage handler again and sets HasMorePages to false, so output never spans
    /// more than one page; rows that do not fit are shrunk rather than moved to another page.
    /// </summary>
    internal class DataGridViewPrinter
    {
        private readonly DataGridView _dataGridView;
        private readonly PrintDocument _printDocument;
        private readonly StringFormat _cellFormat;
        /// <summary>
        /// Final column widths keyed by DisplayIndex, including the left and right cell margins
        /// from _gridSettings.
        /// </summary>
        private readonly Dictionary<int, float> _columnsWidths = new Dictionary<int, float>();
        /// <summary>
        /// Final row heights keyed by row Index, including the top and bottom cell margins.
        /// </summary>
        private readonly Dictionary<int, float> _rowsHeights = new Dictionary<int, float>();
        private readonly GridSettings _gridSettings;
        /// <summary>
        /// Maps a column's DisplayIndex to its Index in the Columns collection, so drawing can find
        /// the column and cell behind a display position.
        /// </summary>
        private readonly Dictionary<int, int> _columnsIndexMapping = new Dictionary<int, int>();

        // Stores text wrapping flag per column (true = column can be wrapped/reflowed)
        private readonly Dictionary<int, bool> _columnsWrapped = new Dictionary<int, bool>();

        // Stores modifiable wrap limit (characters per line). Default set here.
        private int _wrapCharLimit = 25;
        public int WrapCharLimit
        {
            get => _wrapCharLimit;
            // Zero or negative values are ignored and the previous limit is kept; for example,
            // setting 0 on a new instance leaves the limit at 25.
            set => _wrapCharLimit = (value > 0 ? value : _wrapCharLimit);
        }

        public WrapStrategy WrappingMode { get; set; } = WrapStrategy.ColumnAny;

        // Only used if ColumnThreshold mode
        public int ColumnWrapThreshold { get; set; } = 30; // percent

        // If in per-cell mode, track wrapped lines count per (row, column)
        private readonly Dictionary<(int rowIndex, int columnIndex), int> _cellWrappedLineCounts = new Dictionary<(int, int), int>();

        /// <summary>
        /// Stays null until SetupPageSettings runs, which BeginPrint does before any page is drawn.
        /// </summary>
        private PageSettings _pageSettings;
        private int _lastAddedColumn;
        private int _lastAddedRow;
        /// <summary>
        /// A value of zero makes EnsureFullMetrics treat the metrics as not yet computed.
        /// </summary>
        private float _headerHeight;
        /// <summary>
        /// These are lazy LINQ queries, so each enumeration reads the grid's current Visible and
        /// DisplayIndex values again.
        /// </summary>
        private IOrderedEnumerable<DataGridViewColumn> _visibleOrderedColumns;
        private IEnumerable<DataGridViewRow> _visibleRows;

        /// <summary>
        /// Hooks both print events and sets a 1-unit padding on every side of each cell and a
        /// 1-wide pen in the grid's line color. The StringFormat trims at word boundaries, and
        /// LineLimit stops a partly visible last line from being drawn in a cell rectangle.
        /// </summary>
        public DataGridViewPrinter(DataGridView aDataGridView, PrintDocument aPrintDocument)
        {
            _dataGridView = aDataGridView;
            _printDocument = aPrintDocument;

            _printDocument.BeginPrint += PrintDocumentOnBeginPrint;
            _printDocument.PrintPage += PrintDocumentOnPrintPage;

            _gridSettings = new GridSettings
            {
                BottomMargin = 1,
                TopMargin = 1,
                LeftMargin = 1,
                RightMargin = 1,
                GridPen = new Pen(_dataGridView.GridColor) { Width = 1 }
            };

            _cellFormat = new StringFormat
            {
                Trimming = StringTrimming.Word,
                FormatFlags = StringFormatFlags.LineLimit,
                Alignment = StringAlignment.Near
            };
        }

        public DataGridViewPrinter(DataGridView aDataGridView, PrintDocument aPrintDocument, int wrapCharLimit)
            : this(aDataGridView, aPrintDocument)
        {
            // Goes through the property setter, so a limit of zero or less keeps the default of
            // 25.
            WrapCharLimit = wrapCharLimit;
        }

        public DataGridViewPrinter(DataGridView aDataGridView, PrintDocument aPrintDocument, int wrapCharLimit, WrapStrategy strategy, int threshold = 30)
            : this(aDataGridView, aPrintDocument)
        {
            WrapCharLimit = wrapCharLimit;
            WrappingMode = strategy;
            // Only this constructor clamps the threshold to the range 0 to 100, for example 150
            // becomes 100 and -5 becomes 0. The property setter itself accepts any value.
            ColumnWrapThreshold = Math.Max(0, Math.Min(100, threshold));
        }

        /// <summary>
        /// Copies the document's paper size and margins into page units. When landscape is set,
        /// paper width and height are swapped so Width and Height describe the page as it is
        /// printed; for example, an 850 by 1100 paper becomes 1100 wide and 850 high.
        /// </summary>
        public void SetupPageSettings()
        {
            _pageSettings = new PageSettings
            {
                Height = !_printDocument.DefaultPageSettings.Landscape
                    ? _printDocument.DefaultPageSettings.PaperSize.Height
                    : _printDocument.DefaultPageSettings.PaperSize.Width,
                Width = !_printDocument.DefaultPageSettings.Landscape
                    ? _printDocument.DefaultPageSettings.PaperSize.Width
                    : _printDocument.DefaultPageSettings.PaperSize.Height,
                LeftMargin = _printDocument.DefaultPageSettings.Margins.Left,
                TopMargin = _printDocument.DefaultPageSettings.Margins.Top,
                RightMargin = _printDocument.DefaultPageSettings.Margins.Right,
                BottomMargin = _printDocument.DefaultPageSettings.Margins.Bottom
            };

            _lastAddedColumn = -1;
            _lastAddedRow = -1;
        }

        /// <summary>
        /// Runs once per print job before the first PrintPage, so every job measures the grid's
        /// current state from scratch.
        /// </summary>
        private void PrintDocumentOnBeginPrint(object sender, PrintEventArgs printEventArgs)
        {
            SetupPageSettings();

            _visibleOrderedColumns =
                _dataGridView.Columns.Cast<DataGridViewColumn>()
                    .Where(col => col.Visible)
                    .OrderBy(c => c.DisplayIndex);

            _visibleRows = _dataGridView.Rows.Cast<DataGridViewRow>().Where(row => row.Visible);

            // Clear lookup containers
            _columnsIndexMapping.Clear();
            // Clearing the widths here is what forces EnsureFullMetrics to measure again, because
            // its early-return check needs a non-empty width map.
            _columnsWidths.Clear();
            _rowsHeights.Clear();
            _columnsWrapped.Clear();
            _cellWrappedLineCounts.Clear();
            // Relies on DisplayIndex values being unique among columns, because Dictionary.Add
            // throws on a duplicate key.
            foreach (var col in _visibleOrderedColumns)
                _columnsIndexMapping.Add(col.DisplayIndex, col.Index);
        }

        private void PrintDocumentOnPrintPage(object sender, PrintPageEventArgs e)
        {
            EnsureFullMetrics(e.Graphics);

            // Materialized once per page so that the sums below and the drawing loop use the same
            // ordered sets of columns and rows.
            var columnIndexes = _visibleOrderedColumns.Select(c => c.DisplayIndex).ToList();
            var rowIndexes = _visibleRows.Select(r => r.Index).ToList();
            float totalWidth = columnIndexes.Sum(ci => _columnsWidths[ci]);
            float totalHeight = _headerHeight + rowIndexes.Sum(ri => _rowsHeights[ri]);
            float usableWidth = _pageSettings.GetUsableWidth();
            float usableHeight = _pageSettings.GetUsableHeight();
            // No visible columns leave the width map empty and the total width zero, so nothing is
            // drawn and the job ends.
            if (totalWidth <= 0f || totalHeight <= 0f)
            {
                e.HasMorePages = false;
                return;
            }

            // The Aspect Ratio ("Aspect Fit") is the largest scale that fits inside the available area without cropping.
            float scale = Math.Min(usableWidth / totalWidth, usableHeight / totalHeight);
            // Capping at 1 means a small grid is printed at natural size and never enlarged.
            if (scale > 1f)
            {
                scale = 1f;
            }

            var g = e.Graphics;
            // Saving and restoring the graphics state keeps the translate and scale from affecting
            // anything drawn on the page afterwards.
            var original = g.Save();
            try
            {
                // The translation is applied before the scale is added, so the margin offset stays
                // unscaled while all grid coordinates are shrunk.
                g.TranslateTransform(_pageSettings.LeftMargin, _pageSettings.TopMargin);
                g.ScaleTransform(scale, scale);
                DrawScaledGrid(g, columnIndexes, rowIndexes);
            }
            finally
            {
                g.Restore(original);
            }

            e.HasMorePages = false;
        }

        // Ensure metrics are computed
        private void EnsureFullMetrics(Graphics g)
        {
            // Metrics are measured only once per job, because BeginPrint clears the width and
            // height maps.
            if (_columnsWidths.Count > 0 && _rowsHeights.Count > 0 && _headerHeight > 0)
                return;

            _columnsWidths.Clear();
            _rowsHeights.Clear();
            _columnsWrapped.Clear();
            _headerHeight = 0f;

            if (_visibleOrderedColumns == null || !_visibleOrderedColumns.Any())
                return;
            if (_visibleRows == null)
                return;

            // Falls back to the control default font when the grid's default cell style has none,
            // so measuring always has a font.
            var gridFont = _dataGridView.DefaultCellStyle.Font ?? Control.DefaultFont;
            var cols = _visibleOrderedColumns.ToList();
            var rows = _visibleRows.ToList();

            // Despite its name, this map ends up holding the widest of the header and each cell's
            // full, unwrapped text. It is the width used for columns that are not wrapped.
            var headerWidths = new Dictionary<int, float>();
            // Holds the widest of the header and each wrapped line of any over-limit cell. It is
            // the width used for wrapped columns.
            var originalMaxColWidths = new Dictionary<int, float>();
            var rowHeights = new Dictionary<int, float>();

            // Initialize measure maps
            foreach (var col in cols)
            {
                var header = col.HeaderText ?? string.Empty;
                var headerSize = g.MeasureString(header, gridFont);
                var headerWidth = headerSize.Width;
                _columnsWrapped[col.DisplayIndex] = false;
                headerWidths[col.DisplayIndex] = headerWidth;
                originalMaxColWidths[col.DisplayIndex] = headerWidth;
            }

            foreach (var row in rows)
            {
                rowHeights[row.Index] = 0f;
            }

            // Height of one text line in the grid font; each row's height is built as a whole
            // number of these lines.
            float singleLineHeight = gridFont.GetHeight(g);

            // Track how many cells in each column need wrapping
            var colWrapCandidateCounts = new Dictionary<int, int>();
            foreach (var col in cols)
                colWrapCandidateCounts[col.DisplayIndex] = 0;

            foreach (var row in rows)
            {
                foreach (var col in cols)
                {
                    int columnDisplayIndex = col.DisplayIndex;
                    var cell = row.Cells[col.Index];
                    // Prefers the formatted value over the raw value, and null becomes an empty
                    // string, which counts as one line.
                    string text = Convert.ToString(cell.FormattedValue ?? cell.Value) ?? string.Empty;

                    // The wrap decision counts characters, not pixels. With the default limit of
                    // 25, a 30-character value is a candidate no matter how narrow its glyphs are.
                    bool needsWrap = text.Length > WrapCharLimit;
                    if (needsWrap)
                        colWrapCandidateCounts[columnDisplayIndex]++;

                    // Track max width for the header
                    var measuredSize = g.MeasureString(text, gridFont);
                    float textWidth = measuredSize.Width;
                    if (textWidth > headerWidths[columnDisplayIndex])
                        headerWidths[columnDisplayIndex] = textWidth;

                    // Width/line count considering wrapping
                    int lineCount = 1;
                    // In PerCell mode, each over-limit cell stores its line count under (row
                    // Index, column DisplayIndex). DrawScaledGrid later wraps only cells that have
                    // an entry.
                    if (WrappingMode == WrapStrategy.PerCell && needsWrap)
                    {
                        lineCount = GetWrappedLineCount(text, WrapCharLimit);
                        foreach (var line in GetWrappedLines(text, WrapCharLimit))
                        {
                            measuredSize = g.MeasureString(line, gridFont);
                            float lineWidth = measuredSize.Width;
                            if (lineWidth > originalMaxColWidths[columnDisplayIndex])
                            originalMaxColWidths[columnDisplayIndex] = lineWidth;
                        }
                        _cellWrappedLineCounts[(row.Index, columnDisplayIndex)] = lineCount;
                    }
                    else if (WrappingMode != WrapStrategy.PerCell && needsWrap)
                    {
                        // If we go to "wrapped" layout for the column, ensure this cell's max line width is considered
                        foreach (var line in GetWrappedLines(text, WrapCharLimit))
                        {
                            measuredSize = g.MeasureString(line, gridFont);
                            float lineWidth = measuredSize.Width;
                            if (lineWidth > originalMaxColWidths[columnDisplayIndex])
                                originalMaxColWidths[columnDisplayIndex] = lineWidth;
                        }
                        // The line count here does not set the row height, because in column modes
                        // the height is decided after it is known which columns wrap.
                        lineCount = GetWrappedLineCount(text, WrapCharLimit);
                    }

                    // Track max height for the row
                    float contributedHeight;
                    // In column modes every cell adds only one line at this point; wrapped columns
                    // raise row heights in the second pass below.
                    if (WrappingMode == WrapStrategy.PerCell)
                        contributedHeight = lineCount * singleLineHeight;
                    else
                        contributedHeight = singleLineHeight; // row height is set after columns resolved

                    if (contributedHeight > rowHeights[row.Index])
                        rowHeights[row.Index] = contributedHeight;
                }
            }

            // Decide wrapped status for columns (Any vs Threshold), if not PerCell
            if (WrappingMode == WrapStrategy.ColumnAny || WrappingMode == WrapStrategy.ColumnThreshold)
            {
                // In ColumnAny mode a single over-limit cell wraps its whole column.
                foreach (var col in cols)
                {
                    int idx = col.DisplayIndex;
                    bool becameWrapped;
                    if (WrappingMode == WrapStrategy.ColumnAny)
                    {
                        becameWrapped = colWrapCandidateCounts[idx] > 0;
                    }
                    else // ColumnThreshold
                    {
                        int totalRows = rows.Count;
                        int wrappedCandidates = colWrapCandidateCounts[idx];
                        // For example, 3 candidates in 10 rows give 30 percent, which meets the
                        // default threshold of 30 and wraps the column. With no rows the
                        // percentage is 0, so a threshold of 0 still marks every column as
                        // wrapped.
                        double percent = totalRows == 0 ? 0.0 : (wrappedCandidates * 100.0 / totalRows);
                        becameWrapped = percent >= ColumnWrapThreshold;
                    }
                    _columnsWrapped[idx] = becameWrapped;
                }

                // Now recompute row heights if wrapped columns contribute height
                foreach (var row in rows)
                {
                    foreach (var col in cols)
                    {
                        int idx = col.DisplayIndex;
                        if (!_columnsWrapped[idx])
                            continue;
                        var cell = row.Cells[col.Index];
                        string text = Convert.ToString(cell.FormattedValue ?? cell.Value) ?? string.Empty;
                        // Every cell of a wrapped column is counted as wrapped, including short
                        // ones, which still give at least one line.
                        int linesNeeded = GetWrappedLineCount(text, WrapCharLimit);
                        float needed = linesNeeded * singleLineHeight;
                        if (needed > rowHeights[row.Index])
                            rowHeights[row.Index] = needed;
                    }
                }
            }
            else if (WrappingMode == WrapStrategy.PerCell)
            {
                // Ensure _columnsWrapped reflects if any cell in that column needed wrap
                foreach (var col in cols)
                {
                    int idx = col.DisplayIndex;
                    // In PerCell mode this flag only selects the wrapped-line width for the
                    // column. Drawing decides per cell from _cellWrappedLineCounts.
                    _columnsWrapped[idx] = colWrapCandidateCounts[idx] > 0;
                }
            }

            // Ensure columns are wide enough for their content
            foreach (var col in cols)
            {
                int idx = col.DisplayIndex;
                float maxContentWidth = _columnsWrapped[idx] ? originalMaxColWidths[idx] : headerWidths[idx];
                _columnsWidths[idx] = maxContentWidth + _gridSettings.LeftMargin + _gridSettings.RightMargin;
            }

            foreach (var row in rows)
            {
                _rowsHeights[row.Index] = rowHeights[row.Index] + _gridSettings.TopMargin + _gridSettings.BottomMargin;
            }

            var firstCol = _visibleOrderedColumns.FirstOrDefault();
            if (firstCol != null)
            {
                // The header row height is measured from the first visible column's header text
                // only, and all header cells share it.
                _headerHeight = g.MeasureString(firstCol.HeaderText ?? string.Empty, gridFont).Height;
            }
        }

        /// <summary>
        /// Draws in unscaled grid units from the origin; the caller's transform moves and shrinks
        /// the result. Column keys are DisplayIndex values, which are passed through
        /// _columnsIndexMapping to reach the underlying column.
        /// </summary>
        private void DrawScaledGrid(Graphics graphics, List<int> columnIndexes, List<int> rowIndexes)
        {
            float yPos = 0f;
            float xPos;

            // Header
            xPos = 0f;
            foreach (int colIndex in columnIndexes)
            {
                var headerRect = new RectangleF(xPos, yPos, _columnsWidths[colIndex], _headerHeight);
                // The header text drawn comes from the header cell's EditedFormattedValue, while
                // the width was measured from HeaderText.
                graphics.DrawString(
                    _dataGridView.Columns[_columnsIndexMapping[colIndex]].HeaderCell.EditedFormattedValue?.ToString() ?? string.Empty,
                    _dataGridView.DefaultCellStyle.Font,
                    new SolidBrush(_dataGridView.DefaultCellStyle.ForeColor),
                    headerRect,
                    _cellFormat);
                graphics.DrawRectangle(_gridSettings.GridPen, headerRect.X, headerRect.Y, headerRect.Width, headerRect.Height);
                xPos += _columnsWidths[colIndex];
            }
            yPos += _headerHeight;

            // Rows
            foreach (int rowIndex in rowIndexes)
            {
                xPos = 0f;
                foreach (int colIndex in columnIndexes)
                {
                    var cellRect = new RectangleF(xPos, yPos, _columnsWidths[colIndex], _rowsHeights[rowIndex]);
                    // Cells are looked up by row Index and by the column Index mapped from the
                    // display position.
                    string original = _dataGridView.Rows[rowIndex].Cells[_columnsIndexMapping[colIndex]].EditedFormattedValue?.ToString() ?? string.Empty;

                    string textToDraw;
                    if (WrappingMode == WrapStrategy.PerCell)
                    {
                        // Per-cell: wrap this cell only if it needed wrap
                        var key = (rowIndex, colIndex);
                        // The presence of the key, not the stored count, decides wrapping here, so
                        // only cells that were over the limit get line breaks.
                        textToDraw = _cellWrappedLineCounts.ContainsKey(key) ? WrapText(original, WrapCharLimit) : original;
                    }
                    else
                    {
                        textToDraw = _columnsWrapped[colIndex] ? WrapText(original, WrapCharLimit) : original;
                    }

                    graphics.DrawString(
                        textToDraw,
                        _dataGridView.DefaultCellStyle.Font,
                        new SolidBrush(_dataGridView.DefaultCellStyle.ForeColor),
                        cellRect,
                        _cellFormat);

                    // The border is drawn after the text, so it stays visible along the edges of
                    // each cell.
                    graphics.DrawRectangle(_gridSettings.GridPen, cellRect.X, cellRect.Y, cellRect.Width, cellRect.Height);
                    xPos += _columnsWidths[colIndex];
                }
                yPos += _rowsHeights[rowIndex];
            }
        }

        #region Helpers

        // Wraps words/chunks so lines end <= maxChars, delimiting with Environment.NewLine
        private static string WrapText(string text, int maxChars)
        {
            // Null text becomes an empty string, and a non-positive limit returns the text
            // unchanged.
            if (string.IsNullOrEmpty(text) || maxChars <= 0)
                return text ?? string.Empty;
            var lines = GetWrappedLines(text, maxChars);
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Splits on single spaces and packs words greedily into lines of at most maxChars
        /// characters. A word longer than the limit flushes the current line and is cut into pieces
        /// of maxChars. For example, with maxChars 5 the text "ab cdefghijk l" yields "ab",
        /// "cdefg", "hijk" and "l".
        /// </summary>
        private static IEnumerable<string> GetWrappedLines(string text, int maxChars)
        {
            if (string.IsNullOrEmpty(text) || maxChars <= 0)
                yield break;

            // Consecutive spaces produce empty tokens, which keep the extra spaces inside a line
            // when they fit.
            var tokens = text.Split(new[] { ' ' }, StringSplitOptions.None);
            var current = new StringBuilder();

            foreach (var token in tokens)
            {
                if (token.Length > maxChars)
                {
                    if (current.Length > 0)
                    {
                        yield return current.ToString();
                        current.Clear();
                    }
                    int i = 0;
                    while (i < token.Length)
                    {
                        int take = Math.Min(maxChars, token.Length - i);
                        yield return token.Substring(i, take);
                        // Advancing by maxChars equals take on every piece except the last, where
                        // the loop then ends.
                        i += maxChars;
                    }
                    continue;
                }
                if (current.Length == 0)
                {
                    current.Append(token);
                    continue;
                }
                // The added 1 counts the space that joins the token to the current line.
                if (current.Length + 1 + token.Length <= maxChars)
                {
                    current.Append(' ').Append(token);
                    continue;
                }
                yield return current.ToString();
                current.Clear();
                current.Append(token);
            }

            if (current.Length > 0)
                yield return current.ToString();
        }

        private static int GetWrappedLineCount(string text, int maxChars)
        {
            int count = 0;
            foreach (var _ in GetWrappedLines(text, maxChars))
                count++;
            // At least one line is returned, so empty text still reserves one line of height.
            return Math.Max(1, count);
        }

        #endregion

        /// <summary>
        /// Page dimensions and margins in the PrintDocument's units, already swapped for landscape
        /// by SetupPageSettings.
        /// </summary>
        private class PageSettings
        {
            public float Width { get; set; }
            public float Height { get; set; }
            public float LeftMargin { get; set; }
            public float RightMargin { get; set; }
            public float TopMargin { get; set; }
            public float BottomMargin { get; set; }

            public float GetUsableWidth()
            {
                return Width - LeftMargin - RightMargin;
            }

            public float GetUsableHeight()
            {
                return Height - TopMargin - BottomMargin;
            }
        }

        /// <summary>
        /// Padding inside every cell in grid units, added to column widths and row heights, plus
        /// the pen used for cell borders.
        /// </summary>
        private class GridSettings
        {
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public Pen GridPen { get; set; }
        }

        /// <summary>
        /// Chooses how the limit applies: per column by any over-limit cell, per column by
        /// percentage of rows, or per single cell.
        /// </summary>
        public enum WrapStrategy
        {
            ColumnAny,        // Any cell over the limit wraps the whole column
            ColumnThreshold,  // Percentage of rows over the limit to wrap column
            PerCell           // Each cell decides; columns updated for overall widths
        }
    }
}
