/*
 * Represents one event record of the entity named in the Entity attribute as nullable scalar
 * properties that report every assignment to SetValue before storing it. Three of them are marked
 * ReadOnly in their attributes but keep the same setter pattern. GetNodes loads the Nodes whose
 * Events navigation matches this event's Uri and caches them for AssociatedNodes, and the CRUD
 * methods forward to SwisEntity.
 */
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	[Entity("Orion.Events")]
	public partial class Events: EntityBase, ISwisEntity
	{
		private string _ApplicationName;
		private global::System.Nullable<global::System.DateTime> _EventTime;
		private global::System.Nullable<int> _EventType;
		private global::System.Nullable<int> _NetNodeId;
		private global::System.Nullable<int> _NetObjectId;
		private string _NetObjectType;
		private global::System.Nullable<int> _Severity;
		private string _SiteName;
		private string _Source;
		private string _TimeStamp;
		private string _Comment;
		private string _Status;
		private string _Vendor;
		/// <summary>
		/// Caches the last GetNodes result and is null before the first call. It is named after the
		/// Nodes navigation, not after any node ID.
		/// </summary>
		private global::System.Collections.Generic.List<object> _Nodes;
		[Property("AssociatedNodes", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> AssociatedNodes
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>(_Nodes as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Uri without this. refers to the same inherited property. Both checks run before the
		/// query, with ctx first.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> GetNodes(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			// Filtered through the Events navigation on Nodes. ToList materialises the result
			// before the cache is written.
			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>().Where(p => p.Events.Uri == this.Uri).ToList();
			_Nodes = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("ApplicationName")]
		public string ApplicationName
		{
			get
			{
				return _ApplicationName;
			}
			set
			{
				base.SetValue("ApplicationName", value);
				_ApplicationName = value;
			}
		}

		/// <summary>
		/// EventTime is a nullable DateTime, while TimeStamp further down is a string; nothing here
		/// derives one from the other.
		/// </summary>
		[Property("EventTime")]
		public global::System.Nullable<global::System.DateTime> EventTime
		{
			get
			{
				return _EventTime;
			}
			set
			{
				base.SetValue("EventTime", value);
				_EventTime = value;
			}
		}

		[Property("EventType")]
		public global::System.Nullable<int> EventType
		{
			get
			{
				return _EventType;
			}
			set
			{
				base.SetValue("EventType", value);
				_EventType = value;
			}
		}

		/// <summary>
		/// NetNodeId and NetObjectId are independent nullable ints, and nothing here ties NetNodeId
		/// to the Nodes navigation.
		/// </summary>
		[Property("NetNodeId")]
		public global::System.Nullable<int> NetNodeId
		{
			get
			{
				return _NetNodeId;
			}
			set
			{
				base.SetValue("NetNodeId", value);
				_NetNodeId = value;
			}
		}

		[Property("NetObjectId")]
		public global::System.Nullable<int> NetObjectId
		{
			get
			{
				return _NetObjectId;
			}
			set
			{
				base.SetValue("NetObjectId", value);
				_NetObjectId = value;
			}
		}

		/// <summary>
		/// NetObjectType is free text, not checked against NetObjectId on set.
		/// </summary>
		[Property("NetObjectType")]
		public string NetObjectType
		{
			get
			{
				return _NetObjectType;
			}
			set
			{
				base.SetValue("NetObjectType", value);
				_NetObjectType = value;
			}
		}

		/// <summary>
		/// Nullable int with no range check on set.
		/// </summary>
		[Property("Severity")]
		public global::System.Nullable<int> Severity
		{
			get
			{
				return _Severity;
			}
			set
			{
				base.SetValue("Severity", value);
				_Severity = value;
			}
		}

		[Property("SiteName")]
		public string SiteName
		{
			get
			{
				return _SiteName;
			}
			set
			{
				base.SetValue("SiteName", value);
				_SiteName = value;
			}
		}

		[Property("Source")]
		public string Source
		{
			get
			{
				return _Source;
			}
			set
			{
				base.SetValue("Source", value);
				_Source = value;
			}
		}

		/// <summary>
		/// A string rather than a DateTime, so no date parsing or validation happens here.
		/// </summary>
		[Property("TimeStamp")]
		public string TimeStamp
		{
			get
			{
				return _TimeStamp;
			}
			set
			{
				base.SetValue("TimeStamp", value);
				_TimeStamp = value;
			}
		}

		/// <summary>
		/// ReadOnly=true is set on the attribute, but the setter is the same as for writable
		/// properties: it calls SetValue and then stores the field. The same applies to Status and
		/// Vendor.
		/// </summary>
		[PropertyAttribute("Comment", ReadOnly=true)]
		public string Comment
		{
			get
			{
				return _Comment;
			}
			set
			{
				base.SetValue("Comment", value);
				_Comment = value;
			}
		}

		[PropertyAttribute("Status", ReadOnly=true)]
		public string Status
		{
			get
			{
				return _Status;
			}
			set
			{
				base.SetValue("Status", value);
				_Status = value;
			}
		}

		[PropertyAttribute("Vendor", ReadOnly=true)]
		public string Vendor
		{
			get
			{
				return _Vendor;
			}
			set
			{
				base.SetValue("Vendor", value);
				_Vendor = value;
			}
		}

		/// <summary>
		/// Single navigation for queries. It is an auto-property unrelated to the _Nodes cache.
		/// </summary>
		[Property("Nodes", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes Nodes { get; set; }

		public static Events Create(SwisContext db, Events entityToCreate)
		{
			return SwisEntity.Create<Events>(db, "Orion.Events", entityToCreate);
		}

		public Events Create(SwisContext db)
		{
			return SwisEntity.Create<Events>(db, "Orion.Events", this);
		}

		public static Events Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<Events>(db, Uri);
		}

		/// <summary>
		/// Passes the inherited Uri, the same value this.Uri gives elsewhere, so this object is not
		/// refreshed in place.
		/// </summary>
		public Events Read(SwisContext db)
		{
			return SwisEntity.Read<Events>(db, Uri);
		}

		public static void Update(SwisContext db, Events entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, Events entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// The whole array goes to SwisEntity in one call.
		/// </summary>
		public static void BulkDelete(SwisContext db, Events[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}

	}
}
