/*
 * Renders a table report cell as HTML. Setup resolves the table configuration and emits CSS rules
 * for column cells, headers and indent levels, merging identical rules. Initialize builds the
 * pre-processor, requester and post-processor pipeline from the cell's data selection. Render then
 * post-processes the data and writes the title, the sort description, the header row, grouped rows
 * with indent rows, and an embedded JSON export block. Calls must run in the order Setup,
 * Initialize, Render, because each stage reads fields the previous one set, and Render writes
 * nothing if Initialize found no query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using ValteMex.Logging;
using ValteMex.Reporting.Extensions;
using ValteMex.Reporting.Impl.Presentation;
using ValteMex.Reporting.Impl.Tables;
using ValteMex.Reporting.Impl.Util;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Layout;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Reporting.Models.Styles;
using ValteMex.Reporting.Models.Tables;

namespace ValteMex.Reporting.Impl.Rendering
{
	public class TableRenderer : IReportCell, IReportSubContext
	{
		private static Log _log = new Log();

		public const string Moniker = "ValteMex.Reporting,Table";

		private IReportContext _reportCtx;
		/// <summary>
		/// Sub-context handed to Initialize; it is stored but not read again here.
		/// </summary>
		private IReportSubContext _state;

		private SectionCell _cell;
		private TableConfiguration _config;
		private string _prefix;
		private PresentedText _presentedText;
		private DataTablePreProcessor _pre;
		private DataTableRequester _requester;
		private DataTablePostProcessor _post;
		private DataTablePresenterProcessor _presentation;
		/// <summary>
		/// Optional callback that returns HTML for a partial-failure message about the fetched
		/// table; it is written just above the table header when set.
		/// </summary>
		private Func<DataTable, string> _partialErrorMessageHtmlGenerator;
		/// <summary>
		/// Total pixel width of the invisible indent column: 20px per configured indent,
		/// accumulated in Setup. It stays 0 when there are no indents, which turns off every
		/// indent-related output.
		/// </summary>
		private int _indentColumnWidth;
		/// <summary>
		/// Set by RenderTableRows when at least one non-empty data row is written; Render uses it
		/// to decide whether to show the no-activity row.
		/// </summary>
		private bool _isAnyRowRendered;
		/// <summary>
		/// Created lazily by Load and emptied by Reset; Validate returns it, so it is null if
		/// nothing has ever been loaded.
		/// </summary>
		private Dictionary<string, string> _validationMsgs;

		public bool RenderAsResource { get; set; }

		/// <summary>
		/// The renderer acts as its own sub-context, so every request returns this same instance
		/// and its state.
		/// </summary>
		public IReportSubContext GetNewContext()
		{
			return this;
		}

		public TableRenderer()
		{
		}

		public TableRenderer(Func<DataTable, string> partialErrorMessageHtmlGenerator)
		{
			_partialErrorMessageHtmlGenerator = partialErrorMessageHtmlGenerator;
		}

		#region IReportCell Members

		public void Reset()
		{
			// Clearing is needed before validating again, because Load uses Dictionary.Add, which
			// throws on a name already present.
			if (_validationMsgs != null)
			{
				_validationMsgs.Clear();
			}
		}

		public IEnumerable<KeyValuePair<string, string>> Validate()
		{
			var contextValues = new List<ContextValue>();
			// The instructions entry is always added, so messages are loaded only when a count
			// above 1 shows that at least one real problem was found after it.
			contextValues.Add(new ContextValue { Name = "Instructions", Value = String.Format(ValteMex.Reporting.Properties.Resources.Renderer_Validate_Instructions, _config.DisplayTitle) });

			if (_config.Columns == null)
			{
				contextValues.Add(new ContextValue { Name = "ColumnInvalid", Value = ValteMex.Reporting.Properties.Resources.TableRenderer_ValidateColumnInvalid });
			}

			if (contextValues.Count > 1)
			{
				Load(contextValues);
			}

			return _validationMsgs;
		}

		public void Load(IEnumerable<ContextValue> values)
		{
			if (_validationMsgs == null)
			{
				_validationMsgs = new Dictionary<string, string>();
			}

			foreach (var value in values)
			{
				_validationMsgs.Add(value.Name, value.Value);
			}
		}

		#endregion

		CellStyling InitDefaultstyling(CellStyling style)
		{
			// Works on a deep copy, so the shared configuration's default style is never changed.
			// A null style gives a fresh default.
			var result = style == null ? new CellStyling() : style.DeepCopy();

			if (result.Padding == null)
			{
				// Right padding is left unset, so only left, top and bottom get the 2px default.
				result.Padding = new PaddingStyling
				{
					Left = 2,
					Top = 2,
					Bottom = 2
				};
			}

			return result;
		}

		TableConfiguration InitilaizeForSummaryMode(TableConfiguration config)
		{
			// Reads the SummarizeMode of the field set in Setup, which is the same configuration
			// passed in here.
			if (_config.SummarizeMode == DataSummarizeMode.NoDataSummarization)
			{
				return config;
			}

			// Clones before editing so the presenter added below lands only on this renderer's
			// copy of the configuration.
			config = config.Clone();

			var timeCol = config.Columns.FirstOrDefault(c => c.Field.RefID.Equals(config.TimeField.RefID));

			if (timeCol != null)
			{
				var value = new ContextValue { Name = SummaryModePresenter.DataSummarizeModeContextName, Value = config.SummarizeMode.ToString() };
				var presenter = new PresenterRef { PresenterId = SummaryModePresenter.PresenterId, Values = new[] { value } };
				// Appends the summary-mode presenter after any existing presenters of the column
				// that matches the time field. If no column matches, the clone is returned
				// unchanged.
				timeCol.Presenters = (timeCol.Presenters ?? Enumerable.Empty<PresenterRef>()).Concat(new[] { presenter }).ToArray();
			}

			return config;
		}

		public void Setup(SectionCell cell, IReportContext report, string prefix)
		{
			_reportCtx = report;
			_cell = cell;
			_config = _reportCtx.GetConfig(_cell.ConfigId) as TableConfiguration;
			_prefix = prefix;
			// Must follow the GetConfig assignment, because InitilaizeForSummaryMode reads
			// _config.
			_config = InitilaizeForSummaryMode(_config);

			IRenderContext renderCtx = _reportCtx.RenderContext;
			var defaultCellStyling = InitDefaultstyling(_config.DefaultStyle);
			var colN = 0;

			// Maps the CSS rule body to a comma-joined selector list, so columns with identical
			// styling share one rule. For example, if columns 0 and 2 match with prefix "p", the
			// output is ".pc0, .pc2 { ... }".
			IDictionary<string, string> combinationsOfRules = new Dictionary<string, string>();

			//for columns
			foreach (var column in _config.Columns ?? Enumerable.Empty<TableColumn>())
			{
				//cell style:
				StylingProcessor processor = new StylingProcessor();
				processor.ApplyStyles(defaultCellStyling, column.CellStyle);
				// The field's data type info is passed so the styling processor can adjust rules
				// by data type. A column without a field gets null.
				processor.Finish(column.Field == null ? null : column.Field.DataTypeInfo);

				var cssName = "." + _prefix + "c" + colN;
				var ruleContent = " { " + processor.CompostedRuleCss + " }";
				if (!combinationsOfRules.ContainsKey(ruleContent))
				{
					combinationsOfRules[ruleContent] = cssName;
				}
				else
				{
					combinationsOfRules[ruleContent] = combinationsOfRules[ruleContent] + ", " + cssName;
				}

				//header style:
				processor = new StylingProcessor();
				processor.ApplyStyles(defaultCellStyling, column.HeaderStyle);
				processor.Finish(column.Field == null ? null : column.Field.DataTypeInfo);

				// Header classes use "h" plus the column index, while cell classes use "c";
				// RenderTableHeader and RenderTableCell build the same names.
				cssName = "." + _prefix + "h" + colN;
				ruleContent = " { " + processor.CompostedRuleCss + " }";
				if (!combinationsOfRules.ContainsKey(ruleContent))
				{
					combinationsOfRules[ruleContent] = cssName;
				}
				else
				{
					combinationsOfRules[ruleContent] = combinationsOfRules[ruleContent] + ", " + cssName;
				}

				colN++;
			}

			foreach (var pair in combinationsOfRules)
			{
				renderCtx.IncludeCssContent((pair.Value + pair.Key) + Environment.NewLine);
			}

			// Fixed width added to the indent column for each indent level.
			var indentColumnWidth = 20;
			var indentN = 0;

			foreach (var indent in _config.Indents ?? Enumerable.Empty<TableIndentEntry>())
			{
				// Each level is padded by the width accumulated from the levels before it, plus
				// its own left header padding. With three indents and no padding, i0 gets 0px, i1
				// 20px and i2 40px, and the total ends at 60.
				var indentColWidth = _indentColumnWidth; //there exist an invisible column used as an indent column

				if (indent.HeaderStyle != null && indent.HeaderStyle.Padding != null)
				{
					indentColWidth += indent.HeaderStyle.Padding.Left ?? 0;
				}

				var processor = new StylingProcessor();
				processor.ApplyStyles(defaultCellStyling, indent.HeaderStyle);
				processor.AddStyleRule("padding-left", indentColWidth + "px !important");
				processor.AddStyleRule("font-weight", "bold !important");
				processor.Finish();

				renderCtx.IncludeCssContent(".{0}i{1} {{ {2} }}{3}".Fmt(_prefix, indentN, processor.CompostedRuleCss, Environment.NewLine));

				indentN++;
				_indentColumnWidth += indentColumnWidth;
			}

			//there exist an invisible column used as an indent column
			if (_indentColumnWidth > 0)
			{
				// The indent header cell borrows the first column's header style. This assumes at
				// least one column exists whenever indents are configured.
				var col = _config.Columns.FirstOrDefault();
				var processor = new StylingProcessor();
				processor.ApplyStyles(defaultCellStyling, col.HeaderStyle);
				processor.Finish();

				renderCtx.IncludeCssContent(".{0}hi {{ {1} }}{2}".Fmt(_prefix, processor.CompostedRuleCss, Environment.NewLine));
			}
		}

		public void Initialize(IReportSubContext context)
		{
			_state = context;
			DataSource source = _reportCtx.GetDataSource(_cell.DataSelectionRefId);
			IDataTableQuery query = _reportCtx.GetQuerySource(_cell.DataSelectionRefId, _cell.TimeframeRefId);

			// Without a query the pipeline stays null, and Render returns without writing
			// anything.
			if (query == null) return;

			// try populate fields which have no DataTypeInfo
			foreach (var col in _config.Columns ?? Enumerable.Empty<TableColumn>())
			{
				// Columns whose field lacks type info take the query's metadata for the same
				// RefID, if the query knows it, so styling and presenters see real types.
				if (col.Field.DataTypeInfo == null)
				{
					var field = query.GetMetaData(col.Field.RefID);
					if (field != null)
						col.Field = field;
				}
			}

			var transformRepository = _reportCtx.DataTransformationRepository;

			// The pipeline is chained: the requester depends on the pre-processor, and the
			// post-processor on the requester. The pre-processor also owns the presenter processor
			// used for every cell.
			_pre = new DataTablePreProcessor(source, query, _config, transformRepository, _reportCtx.DataPresenterRepository);
			_requester = new DataTableRequester(query, _pre, _config, transformRepository);
			_post = new DataTablePostProcessor(_requester, _config);

			_pre.PresenterProcessor.InitializeForRendering(_reportCtx.RenderContext);

			// A fast-preview count caps the rows requested. Render compares the row count with it
			// to show the truncation notice.
			_requester.ForcedMaxRows = _reportCtx.FastPreviewCount; //"FastPreview" flag for "REPORTING MODE"

			_presentedText = new PresentedText();
			_presentation = _pre.PresenterProcessor;
		}

		/// <summary>
		/// Depth-first search that returns the first row found in this group or in its child
		/// groups, in dictionary order. It returns null when the whole subtree has no rows.
		/// </summary>
		ReportDataRow GetFirstChildRow(TableRowGroup rowGroup)
		{
			if ((rowGroup.Rows != null) && (rowGroup.Rows.Count() > 0))
				return rowGroup.Rows.First();
			if (rowGroup.ChildGroups.Count > 0)
			{
				foreach (var childGroup in rowGroup.ChildGroups)
				{
					var firstRow = GetFirstChildRow(childGroup.Value);
					if (firstRow != null)
						return firstRow;
				}
				return null;
			}

			return null;
		}

		public void Render(IRenderCellContext host, HtmlTextWriter control)
		{
			if (_post == null) return;

			// Presenters are prepared before post-processing, and post-processing must run before
			// _post.Root and the final coords are read below.
			_presentation.PrepareForRendering(_requester);

			_post.PostProcess();

			DataTableRequester.ColumnCoords[] coords = _requester.Coords;
			foreach (var indent in _config.Indents ?? Enumerable.Empty<TableIndentEntry>())
			{
				// Marks the coordinate of each indent column as group-by, so that column is left
				// out of normal rows and the header and is shown only in indent rows. A missing
				// column only logs a warning.
				var coord = coords.FirstOrDefault(c => c.ColumnRef == indent.ColumnId);

				if (coord != null)
				{
					coord.IsGroupByColumn = true;
				}
				else
				{
					_log.Warn("Can't find column for indenting/grouping.");
				}
			}

			RenderCellHeader.Render(control, _reportCtx, _cell, _config.DisplayTitle, _config.DisplaySubTitle);

			control.Write("<div>{0}</div>", GetOrderByInfo());

			if (_partialErrorMessageHtmlGenerator != null) //new for 3.2.0 : to render parital query query failed message
			{
				control.Write(_partialErrorMessageHtmlGenerator.Invoke(_requester.Table));
			}

			RenderTableHeader(control);
			RenderTableRows(host, control, _post.Root, 0);

			if (!_isAnyRowRendered)
			{
				control.Write("<tr>");
				// The colspan counts only visible columns, so the no-activity message spans the
				// visible table width.
				control.Write("<td colspan='{0}' style='text-align:center; border-bottom-style: none;'><font style='color:red;'>{1}</font></td>", coords.Count(x => !x.IsHiddenColumn), Properties.Resources.TableRenderer_NoActivity);
				control.Write("</tr>");
			}

			control.WriteLine("</tbody></table></div>");

			int rowCount = _requester.Table != null && _requester.Table.Rows != null ? _requester.Table.Rows.Count : 0;
			// The notice appears only for a positive cap that the fetched row count has reached.
			// For example, a cap of 50 with 50 rows fetched shows it, while a cap of 0 never does.
			if (_requester.ForcedMaxRows != null) //to notify if the data will be cut off "REPORTING MODE"
			{
				if (_requester.ForcedMaxRows.Value > 0)
				{
					if (rowCount >= _requester.ForcedMaxRows.Value)
					{
						control.WriteLine("<div style='width: 100%; color: #4383C4; font-size: 8pt; text-align: right; margin-top:15px;'>{0}</div>", RenderAsResource ? Properties.Resources.Table_Renderer_NotAllRecordsShownNotifier : Properties.Resources.Renderer_NotAllRecordsShownNotifier);
					}
				}
			}

			RenderExportData(host, control, _reportCtx, _cell, _config.DisplayTitle, _config.DisplaySubTitle);
		}

		#region conditional formatting -- Order By Information

		/// <summary>
		/// Builds text such as "order by A ascending then by B descending" from the configured
		/// sorts. Each sort is matched to a column by comparing RefIds as strings, and its display
		/// name is HTML-encoded.
		/// </summary>
		String GetOrderByInfo()
		{
			StringBuilder output = new StringBuilder();
			if (_config.Sorts != null && _config.Sorts.Any())
			{
				output.Append(Reporting.Properties.Resources.TableSorting_OrderBy);
				for (int i = 0; i < _config.Sorts.Count(); i++)
				{
					if (i > 0)
					{
						output.Append(String.Format(" {0} ", Reporting.Properties.Resources.TableSorting_ThenBy));
					}

					IEnumerable<TableColumn> sortFields = _config.Columns.Where<TableColumn>(field => field.RefId.ToString() == _config.Sorts[i].QFieldRefID.ToString());
					output.Append(String.Format(Reporting.Properties.Resources.TableSorting_SortingCriterionPlaceholder
						, HttpUtility.HtmlEncode(sortFields.FirstOrDefault().DisplayName)
						, _config.Sorts[i].Direction.ToString() == "Ascending" ? Reporting.Properties.Resources.Ordering_Ascending : Reporting.Properties.Resources.Ordering_Descending));
				}
			}

			return output.ToString();
		}

		#endregion

		/// <summary>
		/// Lazily yields one export value per coordinate, in coordinate order. It reuses the shared
		/// _presentation cursor and _presentedText, so each row's sequence must be fully read
		/// before the next row starts, as ToArray does in RenderExportData.
		/// </summary>
		IEnumerable<Object> RenderExportDataColumnValues(IRenderCellContext host, ReportDataRow row, DataTableRequester.ColumnCoords[] coords)
		{
			// columnN is the local iterator for presentation purposes
			// should not confused with DataColumnIndex
			for (int columnN = 0; columnN < coords.Length; columnN++)
			{
				DataTableRequester.ColumnCoords coord = coords[columnN];

				// calculate the values used in the presentation
				int DataColumnIndex = coord.TransformerInputs_Y[0];
				// The transform delegate, when present, computes the display value from the whole
				// row. Otherwise the raw value at the first transformer input index is used.
				object DataColumnValue = coord.HtmlTransformDelegate == null
						? row.ItemArray[DataColumnIndex] : coord.HtmlTransformDelegate(row.ItemArray);

				IDataPresenterValues presenterValues = _presentation.Start(
						columnN,
						row.ItemArray[DataColumnIndex],
						DataColumnValue,
						row.ItemArray,
						row.ServerOriginID
				);

				// if there are no presenters, skip the transmute and
				// set render vars to the null presenter.
				// The default renderer will render directly.
				if (presenterValues == null)
				{
					yield return DataColumnValue;
					continue;
				}

				_presentedText.Text = DataColumnValue == null ? null : DataColumnValue.ToString();
				_presentedText.IsEncoded = false;

				IDataPresenter dataPresenter;

				while ((dataPresenter = _presentation.Next()) != null)
				{
					// Ignoring the DataOrder bit, only presenters whose render order is at or
					// below DataExport change exported values, so later presenters that affect
					// only display are skipped.
					if ((dataPresenter.RenderOrder & ~DataPresenterFlags.DataOrder) <= DataPresenterFlags.DataExport)
					{
						dataPresenter.TransmuteAndAnnotate(host, _presentedText, presenterValues);
					}
				}

				string val = (_presentedText.Text ?? string.Empty);

				// Export wants plain text, so text that presenters marked as HTML-encoded is
				// decoded back to its plain form.
				if (_presentedText.IsEncoded)
				{
					// HtmlDecode val only if it was encoded.
					// prevennt double-encoding
					yield return HttpUtility.HtmlDecode(val);
				}
				else
				{
					yield return val;
				}
			}
		}

		void RenderExportData(IRenderCellContext host, HtmlTextWriter writer, IReportContext context, SectionCell cell, string title, string subTitle)
		{
			// Headers include every configured column, and rows include every table row. Unlike
			// the HTML table, neither hidden columns nor empty rows are filtered out here.
			IEnumerable<TableColumn> columns = _config.Columns ?? Enumerable.Empty<TableColumn>();

			var exportData = new InterimExportFormat
			{
				Headers = columns.Select(x => x.DisplayName).ToArray(),
				Properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase),
				Rows = new List<object[]>()
			};

			RenderCellHeader.SetExportProperties(exportData, context, cell, title, subTitle);

			DataTableRequester.ColumnCoords[] coords = _requester.Coords;
			foreach (ReportDataRow row in _requester.Table.Rows.Cast<ReportDataRow>())
			{
				exportData.Rows.Add(RenderExportDataColumnValues(host, row, coords).ToArray());
			}

			// The JSON travels inside a non-executable script block with the class
			// "sw-exportdata", where client code can read it.
			writer.Write("<script class=\"sw-exportdata\" type=\"text/sw-exportdata\">");
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			// Raising MaxJsonLength avoids the serializer's default length limit, which large
			// tables would exceed.
			serializer.MaxJsonLength = int.MaxValue;
			serializer.RegisterConverters(new JavaScriptConverter[] { new JavaScriptDateTimeAsUtc() }); // ensure date time values go out as UTC
			string json = serializer.Serialize(exportData);
			writer.Write(json);
			writer.WriteLine("</script>");
		}

		void RenderTableHeader(HtmlTextWriter control)
		{
			DataTableRequester.ColumnCoords[] coords = _requester.Coords;

			control.WriteLine("<div class='sw-rpt-tbl-frame'><table class='sw-rpt-tbl' style='table-layout: fixed; width: 100%;'>");

			control.WriteLine("<thead><tr>");

			if (_indentColumnWidth > 0)
			{
				control.Write("<th class='{0}hi' style='width: {1}px;'><span>&nbsp;</span></th>".Fmt(_prefix, _indentColumnWidth));
			}

			int columnN = 0;
			foreach (TableColumn column in _config.Columns)
			{
				// Coordinates are indexed by column position, so they must line up one-to-one with
				// _config.Columns.
				DataTableRequester.ColumnCoords coord = coords[columnN];

				if (!coord.IsHiddenColumn)
				{
					string columnWidthInfo = string.Empty;
					// A percent width takes precedence over a fixed width. The percent value is
					// converted to an integer before output.
					if (column.PercentWidth != null)
						columnWidthInfo = String.Format(" style='width: {0}%;'", Convert.ToInt32(column.PercentWidth));
					else if (column.FixedWidth != null)
						columnWidthInfo = String.Format(" style='width: {0}px;'", column.FixedWidth);

					// Group-by columns get no header because their values appear in the indent
					// rows instead.
					if (!coord.IsGroupByColumn)
					{
						control.Write(String.Format("<th data-refid='{0}' class='{1}h{2}' {3}><span>", column.RefId, _prefix, columnN, columnWidthInfo));
						control.WriteEncodedText(column.DisplayName);
						control.WriteLine("</span></th>");
					}
				}

				columnN++;
			}

			control.WriteLine("</tr></thead><tbody>");
		}

		void RenderTableCell(IRenderCellContext host, HtmlTextWriter control, ReportDataRow row, int columnN, bool isIndentRow, String cssClassOverride = "")
		{
			DataTableRequester.ColumnCoords[] coords = _requester.Coords;
			DataTableRequester.ColumnCoords coord = coords[columnN];

			// On normal rows, group-by columns are skipped. Hidden columns are skipped on every
			// row.
			bool isNonIndentColumnOrIndentRow = (isIndentRow || (!coord.IsGroupByColumn));
			if ((!isNonIndentColumnOrIndentRow) || coord.IsHiddenColumn)
			{
				return;
			}

			// calculate the values used in the presentation
			object DataColumnValue = coord.HtmlTransformDelegate == null
					? row.ItemArray[coord.TransformerInputs_Y[0]] : coord.HtmlTransformDelegate(row.ItemArray);

			int DataColumnIndex = coord.TransformerInputs_Y[0];
			IDataPresenterValues presenterValues = _presentation.Start(columnN, row.ItemArray[DataColumnIndex], DataColumnValue, row.ItemArray, row.ServerOriginID);

			string indentWidthStyle = _indentColumnWidth > 0 ? string.Format("width:{0}px;", _indentColumnWidth) : string.Empty;
			// Indent rows pass the indent-level class, and other cells use the column class built
			// in Setup.
			string cssClassName = string.IsNullOrEmpty(cssClassOverride) ? (_prefix + "c" + columnN) : cssClassOverride;
			// The colspan covers the indent column plus every visible non-group column. For
			// example, four such columns give colspan 5, so an indent-row value stretches across
			// the whole row.
			int intColumnWidth = 1 + coords.Count(c => (!c.IsGroupByColumn) && (!c.IsHiddenColumn));
			string spanAttribute = ((isIndentRow && (coord.IsGroupByColumn)) ? string.Format("colspan='{0}'", intColumnWidth) : string.Empty);

			// if there are no presenters, skip the transmute and
			// set render vars to the null presenter.
			// The default renderer will render directly.
			if (presenterValues == null)
			{
				control.Write(String.Format("<td class='{0}'{1} {2}>", cssClassName, (string.IsNullOrEmpty(indentWidthStyle) ? "" : (" style='" + indentWidthStyle + "'")), spanAttribute));
				if (DataColumnValue != null)
				{
					// Raw values are written unencoded only when the coordinate allows HTML tags;
					// otherwise they are HTML-encoded.
					if (coord.IsHTMLTagAllowed)
						control.Write(DataColumnValue.ToString());
					else
						control.WriteEncodedText(DataColumnValue.ToString());
				}
			}
			else
			{
				_presentedText.Text = DataColumnValue == null ? null : DataColumnValue.ToString();
				_presentedText.IsEncoded = false;

				IDataPresenter dataPresenter;
				// First pass: each presenter transforms the shared text in order before anything
				// is written.
				while ((dataPresenter = _presentation.Next()) != null)
				{
					dataPresenter.TransmuteAndAnnotate(host, _presentedText, presenterValues);
				}

				control.Write(String.Format("<td class='{0}'{1} {2}>", cssClassName, (string.IsNullOrEmpty(indentWidthStyle) ? "" : (" style='" + indentWidthStyle + "'")), spanAttribute));

				// Rewinds the presenter cursor so the start markup can be emitted in forward
				// order.
				_presentation.Rewind();
				while ((dataPresenter = _presentation.Next()) != null)
				{
					dataPresenter.RenderCellStart(host, control, presenterValues);
				}

				// Text that a presenter encoded is written as-is to avoid double encoding.
				if (_presentedText.IsEncoded || coord.IsHTMLTagAllowed)
					control.Write(_presentedText.Text ?? string.Empty);
				else
					control.WriteEncodedText(_presentedText.Text ?? string.Empty);

				// End markup is walked backwards with Prev, so the closing tags nest in reverse
				// order of the opening ones.
				while ((dataPresenter = _presentation.Prev()) != null)
				{
					dataPresenter.RenderCellEnd(host, control, presenterValues);
				}
			}

			control.WriteLine("</td>");
		}

		void RenderIndentRow(IRenderCellContext host, HtmlTextWriter control, TableRowGroup rowGroup, int depth)
		{
			// Depth 0 is the root group and gets no indent row. Depth d uses indent d-1, so the
			// nesting level of groups must match the order of _config.Indents.
			if ((_indentColumnWidth > 0) && (depth > 0))
			{
				var indentIndex = depth - 1;
				var indent = _config.Indents[indentIndex];
				// The value shown for the group comes from the first row found anywhere beneath
				// it.
				var childRow = GetFirstChildRow(rowGroup);

				// Finds the position of the indent's column among the configured columns, which is
				// also its index in the coordinates.
				var dataColumnN = Array.IndexOf(_config.Columns.Select(c => c.RefId).ToArray(), indent.ColumnId);
				var indentCssClas = _prefix + "i" + indentIndex;
				// render the indent
				control.Write("<tr>");
				RenderTableCell(host, control, childRow, dataColumnN, true, indentCssClas);
				control.Write("</tr>");
			}
		}

		void RenderTableRows(IRenderCellContext host, HtmlTextWriter control, TableRowGroup rowGroup, int depth)
		{
			// Each group writes its own indent row, then its child groups recursively, then its
			// own rows. As a result, header rows come before their contents.
			RenderIndentRow(host, control, rowGroup, depth);

			// render any subgroups
			if (rowGroup.ChildGroups != null)
			{
				foreach (var childGroup in rowGroup.ChildGroups)
				{
					RenderTableRows(host, control, childGroup.Value, depth + 1);
				}
			}

			if (rowGroup.Rows == null)
			{
				return;
			}

			foreach (ReportDataRow row in rowGroup.Rows)
			{
				DataTableRequester.ColumnCoords[] coords = _requester.Coords;

				//current row is empty and not needs to be rendered.
				if (!row.ItemArray.Any(item => item != DBNull.Value && !string.IsNullOrEmpty(item.ToString())))
				{
					continue;
				}

				_isAnyRowRendered = true;
				control.Write("<tr class='dataRow'>");

				if (_indentColumnWidth > 0)
				{
					// Blank cell that fills the invisible indent column, so data cells line up
					// under their headers.
					control.Write("<td>&nbsp;</td>");
				}

				for (int columnN = 0; columnN < coords.Length; columnN++)
				{
					RenderTableCell(host, control, row, columnN, false);
				}

				control.Write("</tr>");
			}
		}
	}
}
