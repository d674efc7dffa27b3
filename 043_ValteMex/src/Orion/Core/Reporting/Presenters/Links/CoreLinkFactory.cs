using System;
using System.Linq;
using ValteMex.Reporting;
using System.Collections.Generic;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Orion.Core.Reporting.Extensions;
using ValteMex.Orion.Core.Reporting.Presenters.Cache;

namespace ValteMex.Orion.Core.Reporting.Presenters.Links
{
	/// <summary>
	/// Base of the presenter family to create links to entities and tools
	/// </summary>
	[UseByCoreOnly]
	internal class CoreLinkFactory : IDataPresenterFactory
	{
	    private DataPresenter _presenter;

        public void Init(DataPresenter presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// Returns null whenever no detail link can be made, so the caller falls back to having no
        /// link presenter.
        /// </summary>
        public IDataPresenter NewInstance(DataSource source, Field field, IEnumerable<ContextValue> configOverride)
		{
			if (source == null) throw new ArgumentNullException(nameof (source));
			if (field == null) throw new ArgumentNullException(nameof (field));

			if (_presenter.IsPresenterId(CoreLinksToEntity.PresenterId))
			{
				// The assumption is that a PropertyName represents the underlying column PK and that it is incorporated into an Orion URL.  This turns out to not be the case
				// when PropertyName represents a Common ID.  Essentially ignore Common IDs unless their the only choice.
				if (field.DataTypeInfo == null)
				{
					// Without type info there is no way to tell whether the field is managed.
					return null;
				}
				if (field.DataTypeInfo.IsManaged == false)
				{
					// Resolving a detail-URL property needs entity metadata, which is looked up
					// only for sources that support advanced filtering.
					if (source.SupportsAdvancedFiltering())
					{
						if (field.RefID == null || string.IsNullOrEmpty(field.RefID.EntityName)) return null;
						var provider = DataSourceFactory.GetProvider(source);

					    
					    if (provider.TryGetEntity(field.RefID.EntityName, out var swisEntity))
					    {
						    // A DetailsUrl property is preferred; MemberAncestorDetailsUrls is
						    // used only when it is absent.
						    if (swisEntity.TryGetProperty("DetailsUrl", out var entityDetailProperty)
						        || swisEntity.TryGetProperty("MemberAncestorDetailsUrls", out entityDetailProperty))
						    {
						        string entityName = field.RefID.EntityName;
						        return new CoreLinksToEntity(_presenter.Config, new FieldRef(entityName, entityDetailProperty.Name));
						    }
					    }

						// Otherwise the link falls back to the DetailsUrl of the nearest managed
						// ancestor entity.
						string closestManagedEntityName = LocateClosestManagedEntity(source, provider, field);
						if (closestManagedEntityName == null) return null;

						var r = new FieldRef(closestManagedEntityName, "DetailsUrl");
						return new CoreLinksToEntity(_presenter.Config, r);
					}
					else
					{
						// Until we can determine if the appropriate entity type exists or not...
						return null;
					}
				}
				else
				{
					// A managed field is assumed to have a RefID and to expose DetailsUrl on its
					// own entity.
					var r = new FieldRef(field.RefID.EntityName, "DetailsUrl");
					return new CoreLinksToEntity(_presenter.Config, r);
				}
			}
			return null;
		}

		/// <summary>
		/// Locates the closest (though only an immediate ancestor) managed entity name for the given field.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="propertyProvider">The property provider.</param>
		/// <param name="field">The field.</param>
		private static string LocateClosestManagedEntity(DataSource source, ISwisPropertyProvider propertyProvider, Field field)
		{
			if (field == null || field.DataTypeInfo == null) return null;
			if (field.RefID == null || string.IsNullOrEmpty(field.RefID.EntityName)) return null;
			if (field.DataTypeInfo.IsManaged == true)
				return field.RefID.EntityName;
			IPresentersFactoryCache presentersFactoryCache = PresentersFactoryCacheProvider.GetCache();
			string closestEntityName;
			// The result is cached per master entity and field entity; a null result is cached as
			// well, so a failed ancestor lookup is not repeated.
			if (!presentersFactoryCache.TryGetClosestManagedEntityName(source.MasterEntity, field.RefID.EntityName, out closestEntityName))
			{
				var ancestor = propertyProvider.GetAncestors(field.RefID.EntityName)
					.FirstOrDefault(n => n.BaseTypes.Contains(SwisEntityBaseType.ManagedEntity));
				closestEntityName = ancestor?.FullName;
				presentersFactoryCache.AddClosestManagedEntityName(source.MasterEntity, field.RefID.EntityName, closestEntityName);
			}
			return closestEntityName;
		}
	}
}
