/*
 * Represents one record of the "Orion.AuditingArguments" entity, which holds a key, a value and an
 * AuditEventID mapped to dbo.AuditingArguments. GetAuditingEvent queries for AuditingEvents whose
 * Arguments link has the same Uri as this object and stores the list in _AuditingEvent.
 * AssociatedAuditingEvent returns a copy built from that stored list, so it is only filled after
 * GetAuditingEvent has run. The remaining methods forward create, read, update and delete calls to
 * SwisEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	[ValteMex.InformationService.Linq.EntityAttribute("Orion.AuditingArguments")]
	public class AuditingArguments : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ValteMex.InformationService.Linq.ISwisEntity
    {
		public AuditingArguments()
		{
			// Keys are the property names used in the PropertyAttribute and SetValue calls; none
			// of the three properties is marked Key=true in this class.
			this.propertyMapping = new Dictionary<string, string>
			{
                { "ArgsKey", "dbo.AuditingArguments.ArgsKey" },
                { "ArgsValue", "dbo.AuditingArguments.ArgsValue" },
                { "AuditEventID", "dbo.AuditingArguments.AuditEventID" } 
			};
		}
		
		private global::System.String _ArgsKey;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("ArgsKey")]
		public global::System.String ArgsKey
		{
			get { return _ArgsKey; }
			set { this.SetValue("ArgsKey", value); _ArgsKey = value; }
		}
		
		private global::System.String _ArgsValue;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("ArgsValue")]
		public global::System.String ArgsValue
		{
			get { return _ArgsValue; }
			// SetValue runs before the field is written, so if it throws, ArgsValue keeps its old
			// value.
			set { this.SetValue("ArgsValue", value); _ArgsValue = value; }
		}
		
		private global::System.Int32? _AuditEventID;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("AuditEventID")]
		public global::System.Int32? AuditEventID
		{
			get { return _AuditEventID; }
			set { this.SetValue("AuditEventID", value); _AuditEventID = value; }
		}
		
		/// <summary>
		/// Auto-property whose setter does not call SetValue, unlike the scalar properties above.
		/// </summary>
		[ValteMex.InformationService.Linq.PropertyAttribute("AuditingEvent", NavigationProperty=true)]
		public Plugins.OLM.Orion.AuditingEvents AuditingEvent { get; set; }
		
		/// <summary>
		/// Does no query of its own. Each read casts the cached _AuditingEvent through
		/// CastCollection and copies it into a new list.
		/// </summary>
		[ValteMex.InformationService.Linq.PropertyAttribute("AssociatedAuditingEvent", NavigationPropertyCollection=true)]
		public List<Plugins.OLM.Orion.AuditingEvents> AssociatedAuditingEvent
		{ 
			get
			{
				var association = base.CastCollection<Plugins.OLM.Orion.AuditingEvents>(_AuditingEvent); 
				// Null from CastCollection is passed on as null, not turned into an empty list.
				if (association != null)
				{
					return association.ToList();
				}
				
				return null;
			}
		}
		
		/// <summary>
		/// Throws ArgumentNullException when ctx is null, and again, under the name "Uri", when
		/// this object's Uri is null or empty.
		/// </summary>
		public List<Plugins.OLM.Orion.AuditingEvents> GetAuditingEvent(SwisContext ctx)
		{
			if (ctx == null)
			{
				throw new ArgumentNullException("ctx");
			}
			
			if (string.IsNullOrEmpty(this.Uri))
			{
				throw new ArgumentNullException("Uri");
			}
					
			// Matches events through their Arguments navigation property against this object's
			// Uri. ToList runs the query right away.
			var association = ctx
				.Entity<Plugins.OLM.Orion.AuditingEvents>()
				.Where(p => p.Arguments.Uri == this.Uri)
				.ToList();

			// Each call overwrites the previous cache, so AssociatedAuditingEvent shows only the
			// latest fetch.
			this._AuditingEvent = base.CastCollection<object>(association);
			
			return association;
		}
		/// <summary>
		/// Holds the last GetAuditingEvent result, stored as object and cast back to AuditingEvents
		/// when read.
		/// </summary>
		private List<object> _AuditingEvent;

		/* Information Service methods proxies */
		
				
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments Create(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments entityToCreate)
		{
			// Submits entityToCreate under "Orion.AuditingArguments" and returns
			// SwisEntity.Create's result.
			return ValteMex.InformationService.Linq.SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments>(db, "Orion.AuditingArguments", entityToCreate);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments Create(ValteMex.InformationService.Linq.SwisContext db)
		{
			return ValteMex.InformationService.Linq.SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments>(db, "Orion.AuditingArguments", this);
		}
		
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments Read(ValteMex.InformationService.Linq.SwisContext db, string Uri)
		{
			return ValteMex.InformationService.Linq.SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments>(db, Uri);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments Read(ValteMex.InformationService.Linq.SwisContext db)
		{
			// Reads by this instance's inherited Uri and returns the result without copying it
			// into this object.
			return ValteMex.InformationService.Linq.SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments>(db, this.Uri);
		}
				
		public static void Update(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments entityToUpdate, string[] propertySet = null)
		{
			// Forwards propertySet as given, null by default.
			ValteMex.InformationService.Linq.SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		
		public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet = null)
		{
			ValteMex.InformationService.Linq.SwisEntity.Update(db, this, propertySet);
		}
				
		public static void Delete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments entityToDelete)
		{
			ValteMex.InformationService.Linq.SwisEntity.Delete(db, entityToDelete);
		}

		public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments[] entitiesToDelete)
		{
			// Deletes the whole array in one SwisEntity.BulkDelete call.
			ValteMex.InformationService.Linq.SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(ValteMex.InformationService.Linq.SwisContext db)
		{
			ValteMex.InformationService.Linq.SwisEntity.Delete(db, this);
		}
	}
}
