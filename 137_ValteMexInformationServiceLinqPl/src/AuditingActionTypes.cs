/*
 * Represents one record of the "Orion.AuditingActionTypes" entity, with three mapped properties
 * and a one-to-many link to AuditingEvents. GetAuditingEvents queries the context for the events
 * whose AuditingActionType has the same Uri as this object, then caches them in _AuditingEvents.
 * AssociatedAuditingEvents reads back from that cache, so it reflects the most recent
 * GetAuditingEvents call and does not query on its own. The remaining methods forward create,
 * read, update and delete calls to SwisEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	[ValteMex.InformationService.Linq.EntityAttribute("Orion.AuditingActionTypes")]
	public class AuditingActionTypes : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ValteMex.InformationService.Linq.ISwisEntity
    {
		public AuditingActionTypes()
		{
			// Keys must equal the property names used in the PropertyAttribute and SetValue calls;
			// they map to columns of dbo.AuditingActionTypes.
			this.propertyMapping = new Dictionary<string, string>
			{
                { "ActionType", "dbo.AuditingActionTypes.ActionType" },
                { "ActionTypeDisplayName", "dbo.AuditingActionTypes.ActionTypeDisplayName" },
                { "ActionTypeID", "dbo.AuditingActionTypes.ActionTypeID" } 
			};
		}

		/// <summary>
		/// Plain auto-property flagged as a navigation property. Unlike the scalar properties, its
		/// setter does not call SetValue.
		/// </summary>
		[ValteMex.InformationService.Linq.PropertyAttribute("AuditingEvents", NavigationProperty=true)]
		public Plugins.OLM.Orion.AuditingEvents AuditingEvents { get; set; }
		
		private global::System.String _ActionType;
	
		/// <summary>
		/// ActionType and ActionTypeID are both marked Key=true, so this class declares two key
		/// properties.
		/// </summary>
		[ValteMex.InformationService.Linq.PropertyAttribute("ActionType", Key=true)]
		public global::System.String ActionType
		{
			get { return _ActionType; }
			set { this.SetValue("ActionType", value); _ActionType = value; }
		}
		
		private global::System.String _ActionTypeDisplayName;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("ActionTypeDisplayName")]
		public global::System.String ActionTypeDisplayName
		{
			get { return _ActionTypeDisplayName; }
			set { this.SetValue("ActionTypeDisplayName", value); _ActionTypeDisplayName = value; }
		}
		
		private global::System.Int32? _ActionTypeID;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("ActionTypeID", Key=true)]
		public global::System.Int32? ActionTypeID
		{
			get { return _ActionTypeID; }
			set { this.SetValue("ActionTypeID", value); _ActionTypeID = value; }
		}
		
		/// <summary>
		/// Read-only, and it never touches the context. Each read converts the cached
		/// _AuditingEvents through CastCollection and builds a new list with ToList, so adding to
		/// or removing from the returned list does not change the cache.
		/// </summary>
		[ValteMex.InformationService.Linq.PropertyAttribute("AssociatedAuditingEvents", NavigationPropertyCollection=true)]
		public List<Plugins.OLM.Orion.AuditingEvents> AssociatedAuditingEvents
		{ 
			get
			{
				var association = base.CastCollection<Plugins.OLM.Orion.AuditingEvents>(_AuditingEvents); 
				// Returns null when CastCollection gives null instead of returning an empty list,
				// so callers must check for null.
				if (association != null)
				{
					return association.ToList();
				}
				
				return null;
			}
		}
		
		/// <summary>
		/// Requires both a context and a non-empty Uri. The Uri check throws ArgumentNullException
		/// with "Uri" as its parameter name, even though Uri is an inherited property and not a
		/// parameter.
		/// </summary>
		public List<Plugins.OLM.Orion.AuditingEvents> GetAuditingEvents(SwisContext ctx)
		{
			if (ctx == null)
			{
				throw new ArgumentNullException("ctx");
			}
			
			if (string.IsNullOrEmpty(this.Uri))
			{
				throw new ArgumentNullException("Uri");
			}
					
			// Filters AuditingEvents by comparing the Uri of each event's AuditingActionType with
			// this object's Uri. ToList runs the query immediately instead of returning a deferred
			// query.
			var association = ctx
				.Entity<Plugins.OLM.Orion.AuditingEvents>()
				.Where(p => p.AuditingActionType.Uri == this.Uri)
				.ToList();

			// Replaces any earlier cache on each call, so AssociatedAuditingEvents always shows
			// the result of the latest fetch.
			this._AuditingEvents = base.CastCollection<object>(association);
			
			return association;
		}
		/// <summary>
		/// Cache of the last GetAuditingEvents result, stored untyped as object and cast back in
		/// AssociatedAuditingEvents.
		/// </summary>
		private List<object> _AuditingEvents;

		/* Information Service methods proxies */
		
				
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes Create(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes entityToCreate)
		{
			// Submits entityToCreate under "Orion.AuditingActionTypes" and returns what
			// SwisEntity.Create yields.
			return ValteMex.InformationService.Linq.SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes>(db, "Orion.AuditingActionTypes", entityToCreate);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes Create(ValteMex.InformationService.Linq.SwisContext db)
		{
			// Instance form of Create that submits this object; the result is returned rather than
			// assigned to this object.
			return ValteMex.InformationService.Linq.SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes>(db, "Orion.AuditingActionTypes", this);
		}
		
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes Read(ValteMex.InformationService.Linq.SwisContext db, string Uri)
		{
			return ValteMex.InformationService.Linq.SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes>(db, Uri);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes Read(ValteMex.InformationService.Linq.SwisContext db)
		{
			// Reads by this instance's Uri and does not refresh the cached event list.
			return ValteMex.InformationService.Linq.SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes>(db, this.Uri);
		}
				
		public static void Update(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes entityToUpdate, string[] propertySet = null)
		{
			// Passes propertySet unchanged, including its default of null.
			ValteMex.InformationService.Linq.SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		
		public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet = null)
		{
			ValteMex.InformationService.Linq.SwisEntity.Update(db, this, propertySet);
		}
				
		public static void Delete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes entityToDelete)
		{
			ValteMex.InformationService.Linq.SwisEntity.Delete(db, entityToDelete);
		}

		public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes[] entitiesToDelete)
		{
			// Deletes every given entity in a single SwisEntity.BulkDelete call.
			ValteMex.InformationService.Linq.SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(ValteMex.InformationService.Linq.SwisContext db)
		{
			ValteMex.InformationService.Linq.SwisEntity.Delete(db, this);
		}
	}
}
