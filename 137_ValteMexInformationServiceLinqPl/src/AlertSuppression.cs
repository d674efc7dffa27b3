/*
 * Represents one record of the "Orion.AlertSuppression" entity, with four properties mapped to
 * columns of dbo.AlertSuppression2. It also gives static proxies for three server verbs and the
 * usual create, read, update and delete calls. Each setter hands its name and value to the
 * inherited SetValue before storing them in the backing field. Each method forwards straight to
 * SwisEntity, using either the literal entity name, the given entity or this instance.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// This entity name is repeated as a literal in the Invoke and Create calls below; all the
	/// copies have to stay identical.
	/// </summary>
	[ValteMex.InformationService.Linq.EntityAttribute("Orion.AlertSuppression")]
	public class AlertSuppression : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ValteMex.InformationService.Linq.ISwisEntity
    {
		public AlertSuppression()
		{
			// Maps each property name to a column under dbo.AlertSuppression2, a different table
			// prefix from the entity name. The keys must match the strings used in the
			// PropertyAttribute and SetValue calls.
			this.propertyMapping = new Dictionary<string, string>
			{
                { "EntityUri", "dbo.AlertSuppression2.EntityUri" },
                { "ID", "dbo.AlertSuppression2.ID" },
                { "SuppressFrom", "dbo.AlertSuppression2.SuppressFrom" },
                { "SuppressUntil", "dbo.AlertSuppression2.SuppressUntil" } 
			};
		}
		
		private global::System.String _EntityUri;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("EntityUri")]
		public global::System.String EntityUri
		{
			get { return _EntityUri; }
			// SetValue is called before the field is assigned, so an exception there leaves the
			// old EntityUri in place.
			set { this.SetValue("EntityUri", value); _EntityUri = value; }
		}
		
		private global::System.Int32? _ID;
	
		/// <summary>
		/// ID is the only property marked Key=true in this class.
		/// </summary>
		[ValteMex.InformationService.Linq.PropertyAttribute("ID", Key=true)]
		public global::System.Int32? ID
		{
			get { return _ID; }
			set { this.SetValue("ID", value); _ID = value; }
		}
		
		private global::System.DateTime? _SuppressFrom;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("SuppressFrom")]
		public global::System.DateTime? SuppressFrom
		{
			get { return _SuppressFrom; }
			// A null value here is stored as null and still passed to SetValue; this class applies
			// no check between SuppressFrom and SuppressUntil.
			set { this.SetValue("SuppressFrom", value); _SuppressFrom = value; }
		}
		
		private global::System.DateTime? _SuppressUntil;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("SuppressUntil")]
		public global::System.DateTime? SuppressUntil
		{
			get { return _SuppressUntil; }
			set { this.SetValue("SuppressUntil", value); _SuppressUntil = value; }
		}
		
		/* Information Service methods proxies */
		
		public static T GetAlertSuppressionState<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
		{
			// Calls the server verb "GetAlertSuppressionState" and casts the result to T. The
			// parameters are passed through as given, with no check on their count or types.
			return ValteMex.InformationService.Linq.SwisEntity.Invoke<T>(db, "Orion.AlertSuppression", "GetAlertSuppressionState", parameters);
		}
			
		public static void GetAlertSuppressionState(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
		{
			// Void form that requests the result as object and drops it.
			ValteMex.InformationService.Linq.SwisEntity.Invoke<object>(db, "Orion.AlertSuppression", "GetAlertSuppressionState", parameters);
		}
				
		public static T ResumeAlerts<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
		{
			// Calls the "ResumeAlerts" verb; the generic form returns the result typed as T.
			return ValteMex.InformationService.Linq.SwisEntity.Invoke<T>(db, "Orion.AlertSuppression", "ResumeAlerts", parameters);
		}
			
		public static void ResumeAlerts(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
		{
			// Void form of ResumeAlerts that ignores the returned value.
			ValteMex.InformationService.Linq.SwisEntity.Invoke<object>(db, "Orion.AlertSuppression", "ResumeAlerts", parameters);
		}
				
		public static T SuppressAlerts<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
		{
			// Calls the "SuppressAlerts" verb with the caller's arguments in order.
			return ValteMex.InformationService.Linq.SwisEntity.Invoke<T>(db, "Orion.AlertSuppression", "SuppressAlerts", parameters);
		}
			
		public static void SuppressAlerts(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
		{
			ValteMex.InformationService.Linq.SwisEntity.Invoke<object>(db, "Orion.AlertSuppression", "SuppressAlerts", parameters);
		}
				
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertSuppression Create(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertSuppression entityToCreate)
		{
			// Submits entityToCreate under "Orion.AlertSuppression" and returns the object
			// produced by SwisEntity.Create.
			return ValteMex.InformationService.Linq.SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertSuppression>(db, "Orion.AlertSuppression", entityToCreate);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertSuppression Create(ValteMex.InformationService.Linq.SwisContext db)
		{
			// Instance form of Create that submits this object; the new record is the return
			// value, and this object's fields are not changed here.
			return ValteMex.InformationService.Linq.SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertSuppression>(db, "Orion.AlertSuppression", this);
		}
		
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertSuppression Read(ValteMex.InformationService.Linq.SwisContext db, string Uri)
		{
			// Fetches a record by an explicit Uri without needing an instance.
			return ValteMex.InformationService.Linq.SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertSuppression>(db, Uri);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertSuppression Read(ValteMex.InformationService.Linq.SwisContext db)
		{
			// Reads by this instance's inherited Uri and returns the result without copying it
			// into this object.
			return ValteMex.InformationService.Linq.SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertSuppression>(db, this.Uri);
		}
				
		public static void Update(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertSuppression entityToUpdate, string[] propertySet = null)
		{
			// propertySet is optional and is passed on unchanged, null included.
			ValteMex.InformationService.Linq.SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		
		public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet = null)
		{
			ValteMex.InformationService.Linq.SwisEntity.Update(db, this, propertySet);
		}
				
		public static void Delete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertSuppression entityToDelete)
		{
			ValteMex.InformationService.Linq.SwisEntity.Delete(db, entityToDelete);
		}

		public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertSuppression[] entitiesToDelete)
		{
			// Deletes all given entities in a single SwisEntity.BulkDelete call.
			ValteMex.InformationService.Linq.SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(ValteMex.InformationService.Linq.SwisContext db)
		{
			// Deletes the record this instance represents.
			ValteMex.InformationService.Linq.SwisEntity.Delete(db, this);
		}
	}
}
