/*
 * Binds one cell renderer to each configured report cell and then writes the report layout through
 * those renderers; a separate styling helper merges layered cell styles into CSS declarations.
 * Setup flattens sections, columns and cells, asks the factory for a renderer per cell (falling
 * back to RenderUnknownCell), reserves id prefixes, creates each renderer's state, runs the init
 * callback and calls the renderer's Setup. Initialize and Finish then act only on the renderers
 * Setup produced, with Finish driving a RenderLayout over every section and column.
 * StylingProcessor is used by constructing it from a base style, layering styles with ApplyStyles,
 * calling Finish, and reading CompostedRuleCss.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Newtonsoft.Json;
using ValteMex.Logging;
using ValteMex.Reporting.Extensions;
using ValteMex.Reporting.Models;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Layout;
using ValteMex.Reporting.Models.Styles;

namespace ValteMex.Reporting.Impl.Rendering
{
	/// <summary>
	///     Responsible for assigning report context, renderers and rendering actions.
	/// </summary>
	[UseByCoreOnly]
	public class ReportRenderer
	{
		private static readonly Log _log = new Log();
		/// <summary>
		/// Ordinal is the cell's position among all cells in the flattened configuration, not among
		/// the renderers kept, so it stays the same when Setup is restricted to one cell.
		/// </summary>
		internal class Renderer
		{
			public SectionCell Cell { get; set; }
			public IReportCell CellRenderer { get; set; }
			public IReportSubContext State { get; set; }
			public int Ordinal { get; set; }
		}
		private IReportContext _reportContext;
		private Func<string, IReportCell> _fnRenderFactory;
		private Action<SectionCell, IReportSubContext> _fnInitCell;
		private List<Renderer> _renderers;
		/// <summary>
		/// Once set by Setup(cellId), this restriction persists, because a later call with
		/// Guid.Empty never overwrites it.
		/// </summary>
		private Guid _restrictToCell = Guid.Empty;
		/// <summary>
		/// First prefix number returned by ReservePrefixes; it is added to each ordinal when
		/// prefixes are built and is also handed to every RenderLayout.
		/// </summary>
		private int _prefixOffset = 0;

		/// <summary>
		/// An arbitrary value unrelated to the report itself which can be passed through to Report Renderering actions
		/// </summary>
		public Guid Id { get; set; }
		/// <summary>
		/// The factory maps a cell's RenderProvider to a renderer and may return null; the init
		/// callback receives each cell with its fresh state before that renderer's Setup runs.
		/// </summary>
		public ReportRenderer(IReportContext context, Func<string, IReportCell> fnRenderFactory, Action<SectionCell, IReportSubContext> fnInitCell)
		{
			_reportContext = context;
			_fnInitCell = fnInitCell;
			_fnRenderFactory = fnRenderFactory;
			_renderers = new List<Renderer>();
		}

		/// <summary>
		///Setups up the _renderers object by traversing sections/columns/cells from the report configuration and requesting a matching renderer be provided
		///by the callback for each cell. Also calls the Setup method on that cell renderer up completing the binding of the a renderer to a cell and 
		///data context.
		/// </summary>
		public void Setup()
		{
			// Passing Guid.Empty keeps any restriction left by an earlier Setup(cellId).
			Setup(Guid.Empty);
		}
		/// <summary>
		///Setups up the _renderers object by traversing sections/columns/cells from the report configuration and requesting a matching renderer be provided
		///by the callback for each cell. Also calls the Setup method on that cell renderer up completing the binding of the a renderer to a cell and 
		///data context.
		/// </summary>
		public void Setup(Guid cellId)
		{
			if (cellId != Guid.Empty)
			{
				_restrictToCell = cellId;
			}
			// Cleared so that a repeated Setup rebuilds the list instead of appending duplicates.
			_renderers.Clear();
			var cells = _reportContext.Configuration.Sections.SelectMany(x => x.Columns).SelectMany(x => x.Cells);
			bool restrictToCell = _restrictToCell != Guid.Empty;
			// Counts every cell, including skipped ones; restricting to the third cell gives a
			// single renderer with ordinal 2.
			int ordinalZero = 0;
			foreach (var cell in cells)
			{
				if (!restrictToCell || cell.RefId == _restrictToCell)
				{
					// A null factory result becomes RenderUnknownCell, so the rendered output
					// shows a failure box rather than throwing.
					IReportCell renderer = _fnRenderFactory(cell.RenderProvider) ?? new RenderUnknownCell();

					var ren = new Renderer() { Cell = cell, CellRenderer = renderer, Ordinal = ordinalZero };
					_renderers.Add(ren);
				}
				ordinalZero++;
			}
			// Prefixes are reserved for the count of all cells, since each prefix below adds
			// the cell's ordinal across all cells, so offset+ordinal stays within the reserved slots.
			_prefixOffset = _reportContext.ReservePrefixes(ordinalZero);

			foreach (var renderer in _renderers)
			{
				// The state comes from the renderer itself and exists before the init callback
				// runs, so the callback can fill it ahead of the renderer's Setup.
				renderer.State = renderer.CellRenderer.GetNewContext();
				_fnInitCell(renderer.Cell, renderer.State);
				// With a reserved offset of 10 and ordinal 3 the prefix is "qqp13_".
				renderer.CellRenderer.Setup(renderer.Cell, _reportContext, "qqp" + (_prefixOffset + renderer.Ordinal) + "_");
			}
		}
		/// <summary>
		/// Calls each of the Setup'ed Renders in their Initialize method. This occurs prior to invoking the Render method
		/// </summary>
		public void Initialize()
		{
			foreach (var renderer in _renderers)
			{
				renderer.CellRenderer.Initialize(renderer.State);
			}
		}
		/// <summary>
		/// Renders the layout from the report configuration using the Setup'ed renderers.
		/// </summary>
		/// <param name="control"></param>
		public void Finish(HtmlTextWriter control)
		{
			// Keyed by cell RefId; two renderers sharing a RefId would make ToDictionary throw.
			var renderLayers = _renderers.ToDictionary(x => x.Cell.RefId, x => x);
			var report = _reportContext.Configuration;
			var layout = new RenderLayout(_reportContext, GetReportWidth(), _prefixOffset);
			layout.RestrictToCell(_restrictToCell);

			layout.LayoutStart(control, renderLayers, Id);
			foreach (var section in report.Sections)
			{
				// When SectionStart returns false, neither the section's columns nor SectionEnd
				// are written.
				if (layout.SectionStart(control, section))
				{
					foreach (var col in section.Columns)
					{
						layout.DoColumn(control, col);
					}
					layout.SectionEnd(control);
				}					
			}
			layout.LayoutEnd(control);
		}

		/// <summary>
		/// Returns the layout width of the first column in any section that contains the cell, or
		/// null when no column holds it; it needs no renderers, only the configuration and the
		/// current prefix offset.
		/// </summary>
		public int? ComputeWidth(Guid cellId)
		{
			var layout = new RenderLayout(_reportContext, GetReportWidth(), _prefixOffset);

			foreach (var section in _reportContext.Configuration.Sections)
			{
				var column = section.Columns.Where(x => x.Cells.Any(y => y.RefId == cellId)).FirstOrDefault();
				if (column != null)
				{
					return layout.ComputeWidth(section, column);
				}
			}
			return null;
		}

		/// <summary>
		/// The page layout width wins when it is at least 1; otherwise the render context page
		/// width is used, and 900 if that is null, so a zero or negative width with no page width
		/// gives 900.
		/// </summary>
		private int GetReportWidth()
		{
			int width = 0;
			var rpt = _reportContext.Configuration;
			if (rpt.PageLayout != null)
			{
				width = rpt.PageLayout.Width;
			}
			if (width < 1)
			{
				width = _reportContext.RenderContext.PageWidth ?? 900;
			}
			return width;
		}
	}


	/// <summary>
	/// Fallback renderer for cells whose provider the factory cannot supply; it stores its setup
	/// arguments, does nothing on Initialize and renders an error message naming the cell.
	/// </summary>
	public class RenderUnknownCell : IReportCell
	{
		private SectionCell _cell;
		private IReportContext _ctx;
		private string _prefix;
		public IReportSubContext GetNewContext()
		{
			return new RenderUnknownState();
		}

		public void Setup(SectionCell cell, IReportContext report, string prefix)
		{
			this._cell = cell;
			this._ctx = report;
			this._prefix = prefix;
		}

		public void Initialize(IReportSubContext context)
		{

		}

		public void Render(IRenderCellContext host, HtmlTextWriter writer)
		{
			writer.Write("<div class='sw-suggestion sw-suggestion-fail'><span class='sw-suggestion-icon'></span>");
			// Only the display name passes through encoding; the surrounding markup is written
			// literally.
			writer.WriteEncodedText("Unable to locate report renderer for: " + _cell.DisplayName);
			writer.WriteLine("</div>");
		}
	}

	/// <summary>
	/// State for the fallback renderer, keyed case-insensitively; Validate reports nothing by
	/// returning null.
	/// </summary>
	public class RenderUnknownState : Dictionary<string, string>, IReportSubContext
	{
		public RenderUnknownState() : base(StringComparer.OrdinalIgnoreCase)
		{
		}
		public void Reset()
		{
			this.Clear();
		}

		public IEnumerable<KeyValuePair<string, string>> Validate()
		{
			return null;
		}

		public void Load(IEnumerable<ContextValue> values)
		{
			foreach (var item in values)
			{
				// Indexer assignment, so a repeated name overwrites the earlier value instead of
				// throwing.
				this[item.Name] = item.Value;
			}
		}
	}

	internal class StylingProcessor
	{
		/// <summary>
		/// Ordered list whose keys are unique ignoring case; a rule keeps the position where its
		/// key was first added.
		/// </summary>
		private List<KeyValuePair<string, string>> _rules = new List<KeyValuePair<string, string>>();
        private CellStyling _state;
		public CellStyling ComposedRule { get { return _state; } }
		public string CompostedRuleCss
		{
			get
			{
				var sb = new System.Text.StringBuilder();
				// Rules with empty values are dropped here, so adding a key with an empty value
				// suppresses its output; a rule ("color", "red") is written as "color: red; ".
				foreach (KeyValuePair<string, string> item in _rules.Where(x=> !String.IsNullOrEmpty(x.Value)))
				{
					sb.AppendFormat("{0}: {1}; ", item.Key, item.Value);
				}
				return sb.ToString();
			}
		}

		public StylingProcessor() : this(null)
		{ }
		public StylingProcessor(CellStyling v)
		{
			// Font, Borders and Padding are filled in below so that the merge methods always have
			// a non-null destination.
			v = v == null ? new CellStyling() : v.DeepCopy();
			_state = v;
			if (_state.Font == null)
				_state.Font = new FontStyling();
			if(_state.Borders == null)
				_state.Borders = new BorderStyling();
			if(_state.Padding == null)
				_state.Padding = new PaddingStyling();
		}

		/// <summary>
		/// Styles apply in argument order and only set values override, so in ApplyStyles(a, b)
		/// with b setting only Font.Color, b's color wins and a's other values remain; a TextAlign
		/// equal to its default counts as unset.
		/// </summary>
		public void ApplyStyles(params CellStyling[] styles)
		{
			foreach (var item in styles.Where(s => s != null))
			{
				if(item.BackgroundColor != null)
					_state.BackgroundColor = item.BackgroundColor;
				if(item.ZebraBackgroundColor != null)
					_state.ZebraBackgroundColor = item.ZebraBackgroundColor;
				if(item.TextAlign != default(TextAlignment))
					_state.TextAlign = item.TextAlign;
				MergeFont(item.Font, _state.Font);
				MergeBorders(item.Borders, _state.Borders);
				MergePadding(item.Padding, _state.Padding);
			}
		}
		/// <summary>
		/// Converts the merged state into rules; calling it again replaces the same keys rather
		/// than duplicating them.
		/// </summary>
		public void Finish(Models.Data.DataDeclaration dataType = null)
		{
			StylingToRules(dataType);
		}
        public void AddStyleRule(string ruleName, string ruleValue)
		{
			// Shorthands expand to four side rules, so "padding" = "4px" sets padding-top, -left,
			// -right and -bottom, each replacing any existing side value.
			if(ruleName.Equals("padding", StringComparison.OrdinalIgnoreCase) ||
				ruleName.Equals("margin", StringComparison.OrdinalIgnoreCase) ||
				ruleName.Equals("border", StringComparison.OrdinalIgnoreCase))
			{
				AddStyleRule(ruleName + "-top", ruleValue);
				AddStyleRule(ruleName + "-left", ruleValue);
				AddStyleRule(ruleName + "-right", ruleValue);
				AddStyleRule(ruleName + "-bottom", ruleValue);
				return;
			}
			var idx = _rules.FindIndex(x => String.Equals(x.Key, ruleName, StringComparison.OrdinalIgnoreCase));
			if(idx >= 0)
			{
				// Replacement keeps the rule's position but takes the new key's casing.
				_rules[idx] = new KeyValuePair<string, string>(ruleName, ruleValue);
			}
			else
			{
				_rules.Add(new KeyValuePair<string, string>(ruleName, ruleValue));
			}
		}

		private void MergeFont(FontStyling src, FontStyling dest)
		{
			if (src == null)
				return;
			if (src.Color != null)
				dest.Color = src.Color;
			if (src.FontName != null)
				dest.FontName = src.FontName;
			if (src.PxHeight.HasValue)
				dest.PxHeight = src.PxHeight;
			if (src.Boldface.HasValue)
				dest.Boldface = src.Boldface;
			if (src.Italics.HasValue)
				dest.Italics = src.Italics;
		}
		private void MergeBorders(BorderStyling src, BorderStyling dest)
		{
			if (dest == null || src == null) return;
			if(src.Color != null)
				dest.Color = src.Color;
			if(src.Top.HasValue)
				dest.Top = src.Top;
			if(src.Right.HasValue)
				dest.Right = src.Right;
			if(src.Bottom.HasValue)
				dest.Bottom = src.Bottom;
			if(src.Left.HasValue)
				dest.Left = src.Left;
		}
		private void MergePadding(PaddingStyling src, PaddingStyling dest)
		{
			if (dest == null || src == null) return;
			if (src.Top.HasValue)
				dest.Top = src.Top;
			if (src.Right.HasValue)
				dest.Right = src.Right;
			if (src.Bottom.HasValue)
				dest.Bottom = src.Bottom;
			if (src.Left.HasValue)
				dest.Left = src.Left;
		}

		private void StylingToRules(Models.Data.DataDeclaration dataType)
		{
			if (_state.BackgroundColor != null)
				AddStyleRule("background-color", _state.BackgroundColor);
			if (_state.TextAlign == TextAlignment.InferFromValueType)
			{
				// A null declaration is treated as Text and aligns left; a declaration type not
				// listed below adds no text-align rule.
				switch (dataType == null ? Models.Data.DataDeclarationType.Text : dataType.DeclType)
				{
					case DataDeclarationType.Boolean:
					case DataDeclarationType.Integer:
					case DataDeclarationType.Float:
					case DataDeclarationType.Byte:
						AddStyleRule("text-align", "right");
						break;
					case DataDeclarationType.Text:
					case DataDeclarationType.Char:
					case DataDeclarationType.Uuid:
					case DataDeclarationType.Enumerated:
					case DataDeclarationType.CustomTransform:
						AddStyleRule("text-align", "left");
						break;
				}
			}
			else if (_state.TextAlign == TextAlignment.Left)
				AddStyleRule("text-align", "left");
			else if (_state.TextAlign == TextAlignment.Right)
				AddStyleRule("text-align", "right");
			else if (_state.TextAlign == TextAlignment.Center)
				AddStyleRule("text-align", "center");

			// Each side emits a border only when it has a width, and all sides share the single
			// border color.
			BorderStyleToRules(_state.Borders.Color, _state.Borders.Top, "top");
			BorderStyleToRules(_state.Borders.Color, _state.Borders.Right, "right");
			BorderStyleToRules(_state.Borders.Color, _state.Borders.Bottom, "bottom");
			BorderStyleToRules(_state.Borders.Color, _state.Borders.Left, "left");

			PaddingStyleToRules(_state.Padding.Top, "top");
			PaddingStyleToRules(_state.Padding.Right, "right");
			PaddingStyleToRules(_state.Padding.Bottom, "bottom");
			PaddingStyleToRules(_state.Padding.Left, "left");

			if (!String.IsNullOrEmpty(_state.Font.Color))
				AddStyleRule("color", _state.Font.Color);
			if (!String.IsNullOrEmpty(_state.Font.FontName))
				AddStyleRule("font-family", _state.Font.FontName);
			if (_state.Font.PxHeight.HasValue)
				AddStyleRule("font-size", String.Format("{0}px", _state.Font.PxHeight.Value));
			// Only an explicit true emits a rule; false or null adds nothing, so no "normal"
			// weight is written.
			if (_state.Font.Boldface == true)
				AddStyleRule("font-weight", "bold");
			if (_state.Font.Italics == true)
				AddStyleRule("font-style", "italic");
		}

		/// <summary>
		/// Width 1 with color "#ccc" gives "border-top: 1px solid #ccc"; with no color it gives
		/// just "1px".
		/// </summary>
		private void BorderStyleToRules(string color, int? Width, string part)
		{
			if (!Width.HasValue)
				return;
			if(String.IsNullOrEmpty(color))
				AddStyleRule("border-" + part, String.Format("{0}px", Width.Value));
			else
				AddStyleRule("border-" + part, String.Format("{0}px solid {1}", Width.Value, color));
		}
		private void PaddingStyleToRules(int? Width, string part)
		{
			if (!Width.HasValue)
				return;
			// Width 6 for "left" gives "padding-left: 6px".
			AddStyleRule("padding-"+part, String.Format("{0}px", Width.Value));
		}
	}
}
