using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Reporting;
using ValteMex.Reporting.Impl;
using ValteMex.Reporting.Impl.Presentation;
using ValteMex.Reporting.Impl.Presentation.PresenterFactories;
using ValteMex.Reporting.Models.Cache;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Orion.Core.Reporting.Presenters.Cache;
using ValteMex.Orion.Core.Reporting.Extensions;

namespace ValteMex.Orion.Core.Reporting.Presenters.Icons
{
	/// <summary>
	/// Builds the icon presenter for one column, choosing volume, event, vendor, status or generic
	/// handling by presenter id; null means no icon presenter applies and other resolvers are used.
	/// </summary>
	[UseByCoreOnly]
	public class CoreIconFactory : IDataPresenterFactory
	{
		private DataPresenter _presenter;

		private const string LedColumnType = "System.Status.LED";

		public void Init(DataPresenter presenter)
		{
			this._presenter = presenter;
		}

		public IDataPresenter NewInstance(DataSource source, ValteMex.Reporting.Models.Selection.Field field, IEnumerable<ContextValue> configOverride)
		{
			if (null == source)
			{
				throw new ArgumentNullException("source");
			}

			if (null == field)
			{
				throw new ArgumentNullException("field");
			}

			// Any presenter id ending in ".watermark", in any case, renders the icon as a
			// background beside the text instead of replacing the cell text.
			bool isWatermark = _presenter.PresenterId.ToLowerInvariant().EndsWith(".watermark"); // watermark

			// DataTable only supports custom icons and not based on entities, this will force default
			// resolvers
			if (isWatermark && source.Type == DataSourceType.DataTable)
			{
				return null;
			}

			// determine based on presenter name
			if (PresenterUtil.IsPresenterId(_presenter, "orion.core.image.volume"))
				return TryVolume(source, field, isWatermark, configOverride);

			// Only the first matching id is used, so an id that matches more than one check gets
			// the earlier handler.
			if (PresenterUtil.IsPresenterId(_presenter, "orion.core.image.event"))
				return TryEvent(source, field, isWatermark, configOverride);

			if (PresenterUtil.IsPresenterId(_presenter, "orion.core.image.vendor"))
				return TryVendor(source, field, isWatermark, configOverride);

			if (PresenterUtil.IsPresenterId(_presenter, "orion.core.image.status"))
				return TryStatus(source, field, isWatermark, configOverride);

			if (PresenterUtil.IsPresenterId(_presenter, "orion.core.image.generic"))
				return TryGeneric(source, field, isWatermark, configOverride);

			return null;
		}

		/// <summary>
		/// False when the type info or its data type is missing, so callers treat an untyped field
		/// as non-integer.
		/// </summary>
		private static bool isIntegerField(ValteMex.Reporting.Models.Selection.Field field)
		{
			if (field.DataTypeInfo == null || field.DataTypeInfo.DataType == null)
			{
				return false;
			}

			return field.DataTypeInfo.DataType == DataType.Integer
			    || field.DataTypeInfo.DataType == DataType.Integer16
			    || field.DataTypeInfo.DataType == DataType.Integer64;
		}

		/// <summary>
		/// Status icons: DataTable sources only get generic status images from integer columns;
		/// entity sources may use node-specific or entity-specific status images.
		/// </summary>
		private IDataPresenter TryStatus(DataSource source, ValteMex.Reporting.Models.Selection.Field field, bool isWatermark, IEnumerable<ContextValue> configOverride)
		{
			const string iconUriFormat = "/orion/images/statusicons/small-{0}.gif";

			if (source.Type == DataSourceType.DataTable)
			{
				if (isWatermark || !isIntegerField(field))
				{
					return null;
				}

				return new CoreIconImgsFormatFn(this._presenter.Config, iconUriFormat, 16, 16, CoreIconPathGenerators.GenericStatusIconFn);
			}

			// Override values come first, so FirstOrDefault lookups in GetWatermarkSource prefer
			// them over the presenter's own config.
			IEnumerable<ContextValue> totalConfig = (configOverride ?? Enumerable.Empty<ContextValue>()).Concat(this._presenter.Config ?? Enumerable.Empty<ContextValue>());

			// Check which source we would use for watermark
			CoreIcons.WatermarkSource watermarkSource = !isWatermark ? CoreIcons.WatermarkSource.Column : CoreIcons.GetWatermarkSource(source, field, totalConfig);

			// locate the closest managed entity for the field
			string mentity = LocateClosestManagedEntity(source, field);

			// possible the watermark mode could be changed from Column to Entity (as when we look
			// for the closest managed entity name) this can throw us off. We need to verify if
			// we're mislabeled.
			if (isWatermark && watermarkSource == CoreIcons.WatermarkSource.NotSpecified)
			{
				// user didn't label the source, so check internally if we found a closest entity
				if (!string.IsNullOrWhiteSpace(mentity))
				{
					// We found a closest managed entity use that
					watermarkSource = CoreIcons.WatermarkSource.Entity;
				}
				else if (field.DataTypeInfo == null)
				{
					// we don't know what type this is, so try column
					watermarkSource = CoreIcons.WatermarkSource.Column;
				}
				else if (!isIntegerField(field))
				{
					// not a status value and no managed entity, so leave it to other presenters
					watermarkSource = CoreIcons.WatermarkSource.Entity;
				}
			}

			// Entity mode needs a managed entity with queryable columns, so a missing entity or a
			// DataTable source gives no presenter.
			if (watermarkSource == CoreIcons.WatermarkSource.Entity)
			{
				// Entity was used, but we couldn't find matching entity type
				if (string.IsNullOrWhiteSpace(mentity))
				{
					return null;
				}

				// if we've found an entity like "Events", but its a "DataTable", we can't use it
				if (source.Type == DataSourceType.DataTable)
				{
					return null;
				}
			}

			// LED columns hold the icon name rather than a status id, so the raw value becomes the
			// path tail; e.g. "up.gif" gives "/orion/images/statusicons/small-up.gif".
			if (!isWatermark && field.DataTypeInfo != null && !string.IsNullOrEmpty(field.DataTypeInfo.ApplicationType) &&
			    field.DataTypeInfo.ApplicationType.Equals(LedColumnType, StringComparison.OrdinalIgnoreCase))
			{
				return new CoreIconImgsFormatFn(_presenter.Config, iconUriFormat, 16, 16, ((obj, values, uriFormat) =>
				{
					return string.Format("/orion/images/statusicons/small-{0}", values.OriginalValue);
				}));
			}

			// Column mode reads the status id from the cell itself, so the field must be an
			// integer type.
			if (!isWatermark || watermarkSource == CoreIcons.WatermarkSource.Column)
			{
				if (!isIntegerField(field))
				{
					return null;
				}
			}

			// With no managed entity the status id is mapped through the shared status table
			// instead of an entity resolver.
			if (watermarkSource == CoreIcons.WatermarkSource.Column && string.IsNullOrWhiteSpace(mentity))
			{
				return new CoreIconImgsFormatFn(_presenter.Config, iconUriFormat, 16, 16, CoreIconPathGenerators.GenericStatusIconFn) { IsWaterMark = isWatermark };
			}
			else if ("Orion.Nodes".Equals(mentity, StringComparison.OrdinalIgnoreCase) && watermarkSource == CoreIcons.WatermarkSource.Entity)
			{
				// Nodes need both Status and ChildStatus so NodeStatusIconFn can add the
				// child-status suffix; their order here matches required value indexes 0 and 1.
				var icons = new CoreIconImgsFormatFn(_presenter.Config, iconUriFormat, 16, 16, CoreIconPathGenerators.NodeStatusIconFn);
				icons.Entity = mentity;
				icons.RequiredProperties = new[]
				{
					new FieldRef("Orion.Nodes", "Status"),
					new FieldRef("Orion.Nodes", "ChildStatus")
				};
				icons.IsWaterMark = isWatermark;
				return icons;
			}

			Tuple<int, int> imageSize;
			try
			{
				// Image size comes from the entity's own status icons, so non-16x16 sets render at
				// their real size.
				imageSize = StatusIconResolverRef.Instance.GetImageSize(mentity, true);
			}
			catch (Exception)
			{
				// we couldn't get image size, possibly because mentity was null
				return new CoreIconImgsFormatFn(_presenter.Config, iconUriFormat, 16, 16, CoreIconPathGenerators.GenericStatusIconFn) { IsWaterMark = isWatermark };
			}

			CoreIcons icon = new CoreIconImgsFormatFn(_presenter.Config, iconUriFormat, imageSize.Item1, imageSize.Item2, CoreIconPathGenerators.EntityStatusIconFn);
			icon.Entity = mentity;
			// In Column mode RequiredProperties stays unset, so EntityStatusIconFn falls back to
			// the cell's own value.
			if (watermarkSource == CoreIcons.WatermarkSource.Entity)
			{
				icon.RequiredProperties = new[]
				{
					new FieldRef(mentity, "Status")
				};
			}
			icon.IsWaterMark = isWatermark;
			return icon;
		}

		private IDataPresenter TryEvent(DataSource source, ValteMex.Reporting.Models.Selection.Field field, bool isWatermark, IEnumerable<ContextValue> configOverride)
		{
			if (isWatermark)
			{
				// Watermarks take the entity from the field reference's first part, so only event
				// columns get an event-type background.
				string[] parts = field.RefID.Parts(2);
				if (!"Orion.Events".Equals(parts[0], StringComparison.OrdinalIgnoreCase)
				    && !"IPAM.Event".Equals(parts[0], StringComparison.OrdinalIgnoreCase))
				{
					return null;
				}

				string property = parts[1];

				CoreIcons icon = new CoreIconImgsFormat(_presenter.Config, "/NetPerfMon/images/event-{0}.gif", 16, 16);
				icon.RequiredProperties = new[]
				{
					new FieldRef(parts[0], "EventType")
				};
				icon.IsWaterMark = true;

				return icon;
			}
			else
			{
				// DataTypeInfo is null-checked here, as in TryStatus.
				if (field.DataTypeInfo != null && (field.DataTypeInfo.DataType == DataType.String || isIntegerField(field)))
				{
					if (source.Type == DataSourceType.DataTable)
					{
						return new CoreIconImgsFormat(_presenter.Config, "/NetPerfMon/images/event-{0}.gif", 16, 16);
					}

					if (("Orion.Events".Equals(field.RefID.EntityName, StringComparison.OrdinalIgnoreCase)
					     || "IPAM.Event".Equals(field.RefID.EntityName, StringComparison.OrdinalIgnoreCase))
					    && "EventType".Equals(field.RefID.PropertyName, StringComparison.OrdinalIgnoreCase))
					{
						CoreIcons icon = new CoreIconImgsFormat(_presenter.Config, "/NetPerfMon/images/event-{0}.gif", 16, 16);
						icon.RequiredProperties = new[]
						{
							new FieldRef(field.RefID.EntityName, "EventType")
						};
						return icon;
					}
					else
					{
						return null;
					}
				}
				else
				{
					return null;
				}
			}
		}

		private IDataPresenter TryVendor(DataSource source, ValteMex.Reporting.Models.Selection.Field field, bool isWatermark, IEnumerable<ContextValue> configOverride)
		{
			if (isWatermark)
			{
				string[] parts = field.RefID.Parts(2);
				if (!"Orion.Nodes".Equals(parts[0], StringComparison.OrdinalIgnoreCase))
				{
					return null;
				}

				string property = parts[1];

				// These node properties already hold an icon, so the generic presenter renders
				// them instead.
				if ("VendorIcon".Equals(property, StringComparison.OrdinalIgnoreCase)
				    || "Icon".Equals(property, StringComparison.OrdinalIgnoreCase)
				    || "GroupStatus".Equals(property, StringComparison.OrdinalIgnoreCase)
				    || "StatusIcon".Equals(property, StringComparison.OrdinalIgnoreCase))
				{
					// supported by orion.core.image.generic
					return null;
				}

				// The vendor icon is fetched through the node's vendor relation, which is why the
				// parent entity is set to Orion.Nodes.
				CoreIcons icon = new CoreIconImgsFormat(_presenter.Config, "/netperfmon/images/vendors/{0}", 16, 16);
				icon.RequiredProperties = new[]
				{
					new FieldRef("Orion.Vendors", "Icon") { ParentEntityName = "Orion.Nodes" }
				};
				icon.IsWaterMark = true;

				return icon;
			}
			else
			{
				if (field.DataTypeInfo != null && field.DataTypeInfo.DataType == DataType.String)
				{
					if (source.Type == DataSourceType.DataTable)
					{
						// no worries about this just being a watermark module, so no load the basic setup
						return new CoreIconImgsFormat(_presenter.Config, "/netperfmon/images/vendors/{0}", 16, 16);
					}
					else if ("Orion.Nodes".Equals(field.RefID.EntityName, StringComparison.OrdinalIgnoreCase)
					         && "Vendor".Equals(field.RefID.PropertyName, StringComparison.OrdinalIgnoreCase))
					{
						CoreIcons icon = new CoreIconImgsFormat(_presenter.Config, "/netperfmon/images/vendors/{0}", 16, 16);
						icon.RequiredProperties = new[]
						{
							new FieldRef("Orion.Vendors", "Icon") { ParentEntityName = "Orion.Nodes" }
						};
						return icon;
					}
					else
					{
						// vendor icon of a non-node and column Vendor
						return null;
					}
				}
				else
				{
					return null;
				}
			}
		}

		private IDataPresenter TryVolume(DataSource source, ValteMex.Reporting.Models.Selection.Field field, bool isWatermark, IEnumerable<ContextValue> configOverride)
		{
			if (isWatermark)
			{
				string[] parts = field.RefID.Parts(2);
				if (!"Orion.Volumes".Equals(parts[0], StringComparison.OrdinalIgnoreCase))
				{
					return null;
				}

				string property = parts[1];

				// get the icon straight from the entity
				if ("StatusIcon".Equals(property, StringComparison.OrdinalIgnoreCase)
				    || "Icon".Equals(property, StringComparison.OrdinalIgnoreCase))
				{
					return null;
				}

				CoreIcons icon = new CoreIconImgsFormat(_presenter.Config, "/netperfmon/images/volumes/{0}", 16, 16);
				icon.RequiredProperties = new[]
				{
					new FieldRef("Orion.Volumes", "Icon")
				};
				icon.IsWaterMark = true;

				return icon;
			}
			else
			{
				// Only Integer is accepted here, not Integer16 or Integer64 as isIntegerField
				// would allow.
				if (field.DataTypeInfo != null && (field.DataTypeInfo.DataType == DataType.String || field.DataTypeInfo.DataType == DataType.Integer))
				{
					if (source.Type == DataSourceType.DataTable)
					{
						// no worries about this just being a watermark module, so no load the basic setup
						return new CoreIconImgsFormat(_presenter.Config, "/netperfmon/images/volumes/{0}", 16, 16);
					}
					else if ("Orion.Volumes".Equals(field.RefID.EntityName, StringComparison.OrdinalIgnoreCase)
					         && "VolumeTypeID".Equals(field.RefID.PropertyName, StringComparison.OrdinalIgnoreCase))
					{
						CoreIcons icon = new CoreIconImgsFormat(_presenter.Config, "/netperfmon/images/volumes/{0}", 16, 16);
						icon.RequiredProperties = new[]
						{
							new FieldRef("Orion.Volumes", "Icon")
						};
						return icon;
					}
					else
					{
						// this is some unsupported type, leave
						return null;
					}
				}
				else
				{
					return null;
				}
			}
		}

		private IDataPresenter TryGeneric(DataSource source, ValteMex.Reporting.Models.Selection.Field field, bool isWatermark, IEnumerable<ContextValue> configOverride)
		{
			if (isWatermark)
			{
				return null; //handled by other presenters
			}

			// The format is read only from the presenter's own config; configOverride is not
			// consulted.
			const string fmtConfig = "ImageFormat";

			// need explicit image formatting
			ContextValue formatNameValue = (this._presenter.Config ?? Enumerable.Empty<ContextValue>()).FirstOrDefault(x => StringComparer.OrdinalIgnoreCase.Equals(x.Name, fmtConfig));
			string imgFormat = formatNameValue == null ? null : formatNameValue.Value;

			// only run if the field is setup with the following datatype
			if (field.DataTypeInfo != null
			    && field.DataTypeInfo.DataType != DataType.Guid
			    && field.DataTypeInfo.DataType != DataType.Boolean
			    && field.DataTypeInfo.DataType != DataType.DateTime
			    && field.DataTypeInfo.DataType != DataType.Double)
			{
				// A missing ImageFormat gives an empty format string.
				return new CoreIconImgsFormat(_presenter.Config, imgFormat ?? string.Empty, 16, 16);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Attempts to locate the closest managed entity that matches the provided field (if unable
		/// to match exact entity). If provided field is not from a managed entity, then its closest
		/// managed parent entity will be returned, if provided entity is not a valid managed entity,
		/// we should return null
		/// </summary>
		/// <returns></returns>
		private static string LocateClosestManagedEntity(DataSource source, ValteMex.Reporting.Models.Selection.Field field)
		{
			if (null == field || field.DataTypeInfo == null)
			{
				return null;
			}

			if (field.RefID == null || string.IsNullOrEmpty(field.RefID.EntityName))
			{
				return null;
			}

			// IsManaged is a nullable flag; only an explicit true counts as managed.
			if (field.DataTypeInfo.IsManaged == true)
			{
				// it is a managed field, so its the exact data source we need to use for
				// look up on the status
				return field.RefID.EntityName;
			}

			IPresentersFactoryCache cache = PresentersFactoryCacheProvider.GetCache();
			string mEntityName;
			if (!cache.TryGetClosestManagedEntityName(source.MasterEntity, field.RefID.EntityName, out mEntityName))
			{
				// cache doesn't have value, go fetch it from swis
				mEntityName = DataSourceFactory.GetProvider(source)
					.GetAncestors(field.RefID.EntityName)
					.FirstOrDefault(n => n.BaseTypes.Contains(SwisEntityBaseType.ManagedEntity))?.FullName;

				// save it for future subreports
				cache.AddClosestManagedEntityName(source.MasterEntity, field.RefID.EntityName, mEntityName);
			}

			// might not have a parent entity, so we weren't able to find close matching entity
			return mEntityName;
		}
	}
}
