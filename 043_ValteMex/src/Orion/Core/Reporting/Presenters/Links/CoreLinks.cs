using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Strings;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting.Presenters.Links
{
	/// <summary>
	/// Base presenter to create links to entities and Orion tools
	/// </summary>
	public abstract class CoreLinks : IDataPresenter, IReportSubContext
	{
		/// <summary>
		/// The two flags are parsed with different values: "true" for a new window and "on" for
		/// tooltips, the latter being what the checkbox posts.
		/// </summary>
		private const string ParamOpenInNewWindow = "OpenInNewWindow";
		private const string ParamEnabledTooltips = "EnabledTooltips";
		
		public bool OpenInNewWindow { get; set; }

		public bool EnabledTooltips { get; set; }
        
		public FieldRef[] RequiredProperties { get; set; }

		public Tuple<int, int> MinimumDimentions => null;
		public int RenderOrder => 1912602624;


		/// <summary>
		/// Create a new instance of CoreLinks presenter
		/// </summary>
		/// <param name="defValues">The default values.</param>
		public CoreLinks(IEnumerable<ContextValue> defValues)
		{
			this.Load(defValues ?? Enumerable.Empty<ContextValue>());
		}

		/// <summary>
		/// Gives the chance to transmute and annotate the rendering of an item at the time of its calculated result.
		/// </summary>
		/// <param name="host">The host.</param>
		/// <param name="text">The text.</param>
		/// <param name="values">The values.</param>
		public virtual void TransmuteAndAnnotate(IRenderCellContext host, PresentedText text, IDataPresenterValues values)
		{
			string anchorUri = GetAnchorUri(values);
			// With no URI the cell text stays untouched and is not wrapped in a link.
			if (string.IsNullOrEmpty(anchorUri))
			{
				return;
			}
            
            string presentedText = text.Text ?? string.Empty;
			if (!text.IsEncoded)
			{
				// Plain text is encoded here, before wrapping, so that markup already present in
				// encoded text is not escaped twice.
				presentedText = text.Text = HttpUtility.HtmlEncode(presentedText);
				text.IsEncoded = true;
			}

		    text.Text = string.Format(
		                              "<a {0} href='{1}'{2}>{3}</a>",
		                              EnabledTooltips ? string.Empty : "class='NoTip'",
		                              values.ServerOriginID.HasValue
				                              ? CommonHelper.PrependServerIdToRelativeUrl(values.ServerOriginID.Value, anchorUri)
				                              : anchorUri,
		                              OpenInNewWindow ? " target='_blank' " : string.Empty,
		                              presentedText);
		}

        /// <summary>
        /// Does nothing
        /// </summary>
        /// <param name="host"></param>
        /// <param name="control"></param>
        /// <param name="values"></param>
        public void RenderCellStart(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
        {
            //Nothing to do this
        }

        /// <summary>
        /// Does nothing
        /// </summary>
        /// <param name="host"></param>
        /// <param name="control"></param>
        /// <param name="values"></param>
        public void RenderCellEnd(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
        {
            //Nothing to do this
        }

		public virtual bool RenderEditUI(IRenderContext host, HtmlTextWriter control, string prefix)
		{
			// Only the tooltip flag can be edited; OpenInNewWindow can be set only through loaded
			// configuration.
			control.WriteLine("<input type='checkbox' name='" + HttpUtility.HtmlAttributeEncode(prefix + '_' + ParamEnabledTooltips) + "'{0}> {1}",
             (EnabledTooltips ? "checked" : string.Empty),
             Resources.WEBCODE_AY0_48);
			return true;
		}

		/// <summary>
		/// Resets this instance.
		/// </summary>
		public void Reset()
			{
            this.OpenInNewWindow = false;
            this.EnabledTooltips = false;
			}

		/// <summary>
		/// Loads the specified values.
		/// </summary>
		/// <param name="values">The values.</param>
		public void Load(IEnumerable<ContextValue> values)
		{
			foreach (var val in values)
			{
				if (ParamOpenInNewWindow.Equals(val.Name, StringComparison.OrdinalIgnoreCase))
				{
					// Load only ever sets flags to true; clearing them needs Reset first.
					if ("true".Equals(val.Value, StringComparison.OrdinalIgnoreCase))
					{
                        this.OpenInNewWindow = true;
					}
				}

				if (ParamEnabledTooltips.Equals(val.Name, StringComparison.OrdinalIgnoreCase))
				{
					if ("on".Equals(val.Value, StringComparison.OrdinalIgnoreCase))
					{
						this.EnabledTooltips = true;
					}
                }
        }
		}

		public IEnumerable<KeyValuePair<string, string>> Validate()
		{
			// Null means there is nothing to validate; callers that render an edit form treat null
			// as no issues.
			return null;
		}

        /// <summary>
        /// Gets the anchor URI.
        /// </summary>
        protected abstract string GetAnchorUri(IDataPresenterValues values);

        /// <summary>
        /// Does nothing
        /// </summary>
        public void PreRenderInitialize(IRenderContext host, bool forEdit)
		{
		}
	}
}
