/*
 * Decides whether a report field gets an OrionSiteLinks presenter. It does so only when the
 * configured presenter id matches and the field is either an InstanceSiteId property of any entity
 * or the SiteID of Orion.Sites; otherwise it returns null. Init must run before NewInstance,
 * because NewInstance reads the stored presenter.
 */
using System;
using ValteMex.Reporting;
using System.Collections.Generic;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Orion.Core.Reporting.Extensions;

namespace ValteMex.Orion.Core.Reporting.Presenters.Links
{
	internal class OrionSiteLinkFactory : IDataPresenterFactory
	{
        DataPresenter _presenter;
        public void Init(DataPresenter presenter) { _presenter = presenter; }
        
        public IDataPresenter NewInstance(DataSource source, Field field, IEnumerable<ContextValue> configOverride)
		{
			if (source == null) throw new ArgumentNullException(nameof (source));
			if (field == null) throw new ArgumentNullException(nameof (field));

			if (_presenter.IsPresenterId(OrionSiteLinks.PresenterId))
			{
				// Names are compared case-insensitively, so "instancesiteid" on any entity also
				// qualifies.
				if (field.RefID.PropertyName.Equals("InstanceSiteId", StringComparison.OrdinalIgnoreCase) ||
					(field.RefID.EntityName.Equals("Orion.Sites", StringComparison.OrdinalIgnoreCase) && field.RefID.PropertyName.Equals("SiteID", StringComparison.OrdinalIgnoreCase)))
				{
					var r = new FieldRef(field.RefID.EntityName, field.RefID.PropertyName);
					// The presenter's own config supplies the defaults, not configOverride; the
					// field becomes required value 0, which OrionSiteLinks reads as the site id.
					return new OrionSiteLinks(_presenter.Config) { RequiredProperties = new[] { r } };
				}
			}
			return null;
		}
	}
}
