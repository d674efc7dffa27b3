using System.Collections.Generic;
using System.Linq;
using System.Web;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Caching;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;

namespace ValteMex.Orion.Core.Reporting.Presenters.Links
{
	/// <summary>
	/// Presenter to create links to Orion site
	/// </summary>
	public class OrionSiteLinks : CoreLinks
	{
		public const string PresenterId = "orion.core.link.site";

		public OrionSiteLinks(IEnumerable<ContextValue> defValues) : base(defValues)
		{
		}

        /// <summary>
        /// <see cref="IDataPresenter.TransmuteAndAnnotate"/>
        /// </summary>
		public override void TransmuteAndAnnotate(IRenderCellContext host, PresentedText text, IDataPresenterValues values)
		{
			var sites = GetOrionSites();

			// The required value must be a boxed int; any other type throws here.
			var instanceSiteId = (int)values.GetRequiredValue(0);
			// If no site has this id, site is null and the cell is left as it is.
			var site = sites.Where(o => o.SiteID == instanceSiteId).FirstOrDefault();
			if (site == null)
				return;

						// The cell text is replaced by an encoded site name, so the original text
						// is discarded whatever its encoding.
						if (!text.IsEncoded) 
						{
				text.IsEncoded = true;
						}

			text.Text = string.Format(
					"<a {0} href='{1}'{2}>{3}</a>",
					EnabledTooltips ? string.Empty : "class='NoTip'",
					GetAnchorUri(values),
					OpenInNewWindow ? " target='_blank' " : string.Empty,
				HttpUtility.HtmlEncode(site.Name)
				);
		}
		
		private IEnumerable<Orion.Core.Common.Models.OrionSite> GetOrionSites() 
		{
			var context = HttpContext.Current;
			const string cacheKey = "ValteMex.OrionSites";
			// The site list is kept in request items, so one request fetches it once however many
			// cells render.
			var orionSites = context != null && context.Items.Contains(cacheKey) ? context.Items[cacheKey] as IEnumerable<Orion.Core.Common.Models.OrionSite> : null;
			if (orionSites == null)
			{
				orionSites = OrionSitesCache.Instance.GetSites();
				if (context != null) context.Items[cacheKey] = orionSites; // effectively caches cache result
			}
			return orionSites;
		}

		/// <summary>
		/// <see cref="CoreLinks.GetAnchorUri"/>
		/// </summary>
		protected override string GetAnchorUri(IDataPresenterValues values)
		{
		    // The link is the federation prefix for the site id, not a page under it.
		    return Orion.Core.Common.Federation.FederationUrlHelper.GetLinkPrefix((int)values.GetRequiredValue(0));
		}

        /// <summary>
        /// <see cref="CoreLinks.RenderEditUI"/>
        /// </summary>
		public override bool RenderEditUI(IRenderContext host, System.Web.UI.HtmlTextWriter control, string prefix)
		{
			// No parameter needed for this presenter.
			return true;
		}

	}
}
