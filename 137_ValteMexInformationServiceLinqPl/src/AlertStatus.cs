/*
 * Represents one record of the "Orion.AlertStatus" entity as a typed object and exposes that
 * entity's server verbs and create, read, update and delete calls. The constructor fills the
 * inherited propertyMapping so that each of the eighteen property names maps to a column path
 * under dbo.AlertStatusView. Every property setter first passes its name and new value to the
 * inherited SetValue and only then stores the value in its private field. The static and instance
 * methods at the end do no work of their own. Each one forwards to SwisEntity with the context,
 * the entity name or this instance, and the caller's arguments.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// The entity name in this attribute is the same literal string passed to SwisEntity.Invoke and
	/// Create below. If one copy is changed and the others are not, they will name different
	/// entities.
	/// </summary>
	[ValteMex.InformationService.Linq.EntityAttribute("Orion.AlertStatus")]
	public class AlertStatus : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ValteMex.InformationService.Linq.ISwisEntity
    {
		public AlertStatus()
		{
			// These keys are the same strings used in each property's PropertyAttribute and
			// SetValue call. Because they are plain strings, a typo in any one of them is not
			// caught at compile time.
			this.propertyMapping = new Dictionary<string, string>
			{
                { "Acknowledged", "dbo.AlertStatusView.Acknowledged" },
                { "AcknowledgedBy", "dbo.AlertStatusView.AcknowledgedBy" },
                { "AcknowledgedTime", "dbo.AlertStatusView.AcknowledgedTime" },
                { "ActiveObject", "dbo.AlertStatusView.ActiveObject" },
                { "AlertDefID", "dbo.AlertStatusView.AlertDefID" },
                { "AlertMessage", "dbo.AlertStatusView.AlertMessage" },
                { "AlertNotes", "dbo.AlertStatusView.AlertNotes" },
                { "AlertObjectID", "dbo.AlertStatusView.AlertObjectID" },
                { "LastUpdate", "dbo.AlertStatusView.LastUpdate" },
                { "Notes", "dbo.AlertStatusView.Notes" },
                { "ObjectName", "dbo.AlertStatusView.ObjectName" },
                { "ObjectType", "dbo.AlertStatusView.ObjectType" },
                { "ResetTimeStamp", "dbo.AlertStatusView.ResetTimeStamp" },
                { "State", "dbo.AlertStatusView.State" },
                { "TriggerCount", "dbo.AlertStatusView.TriggerCount" },
                { "TriggerTimeOffset", "dbo.AlertStatusView.TriggerTimeOffset" },
                { "TriggerTimeStamp", "dbo.AlertStatusView.TriggerTimeStamp" },
                { "WorkingState", "dbo.AlertStatusView.WorkingState" } 
			};
		}
		
		/// <summary>
		/// Value-type backing fields are nullable, so a property that was never set reads as null
		/// rather than as zero or a default timestamp.
		/// </summary>
		private global::System.Byte? _Acknowledged;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("Acknowledged")]
		public global::System.Byte? Acknowledged
		{
			get { return _Acknowledged; }
			// SetValue runs before the field is written, so if it throws, the getter keeps
			// returning the previous value. Every setter below uses the same order.
			set { this.SetValue("Acknowledged", value); _Acknowledged = value; }
		}
		
		private global::System.String _AcknowledgedBy;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("AcknowledgedBy")]
		public global::System.String AcknowledgedBy
		{
			get { return _AcknowledgedBy; }
			set { this.SetValue("AcknowledgedBy", value); _AcknowledgedBy = value; }
		}
		
		private global::System.DateTime? _AcknowledgedTime;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("AcknowledgedTime")]
		public global::System.DateTime? AcknowledgedTime
		{
			get { return _AcknowledgedTime; }
			set { this.SetValue("AcknowledgedTime", value); _AcknowledgedTime = value; }
		}
		
		private global::System.String _ActiveObject;
	
		/// <summary>
		/// ActiveObject and AlertDefID are the only two properties in this class marked Key=true.
		/// </summary>
		[ValteMex.InformationService.Linq.PropertyAttribute("ActiveObject", Key=true)]
		public global::System.String ActiveObject
		{
			get { return _ActiveObject; }
			set { this.SetValue("ActiveObject", value); _ActiveObject = value; }
		}
		
		private global::System.Guid? _AlertDefID;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("AlertDefID", Key=true)]
		public global::System.Guid? AlertDefID
		{
			get { return _AlertDefID; }
			set { this.SetValue("AlertDefID", value); _AlertDefID = value; }
		}
		
		private global::System.String _AlertMessage;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("AlertMessage")]
		public global::System.String AlertMessage
		{
			get { return _AlertMessage; }
			set { this.SetValue("AlertMessage", value); _AlertMessage = value; }
		}
		
		private global::System.String _AlertNotes;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("AlertNotes")]
		public global::System.String AlertNotes
		{
			get { return _AlertNotes; }
			set { this.SetValue("AlertNotes", value); _AlertNotes = value; }
		}
		
		private global::System.Int32? _AlertObjectID;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("AlertObjectID")]
		public global::System.Int32? AlertObjectID
		{
			get { return _AlertObjectID; }
			set { this.SetValue("AlertObjectID", value); _AlertObjectID = value; }
		}
		
		private global::System.DateTime? _LastUpdate;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("LastUpdate")]
		public global::System.DateTime? LastUpdate
		{
			get { return _LastUpdate; }
			set { this.SetValue("LastUpdate", value); _LastUpdate = value; }
		}
		
		private global::System.String _Notes;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("Notes")]
		public global::System.String Notes
		{
			get { return _Notes; }
			set { this.SetValue("Notes", value); _Notes = value; }
		}
		
		private global::System.String _ObjectName;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("ObjectName")]
		public global::System.String ObjectName
		{
			get { return _ObjectName; }
			set { this.SetValue("ObjectName", value); _ObjectName = value; }
		}
		
		private global::System.String _ObjectType;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("ObjectType")]
		public global::System.String ObjectType
		{
			get { return _ObjectType; }
			set { this.SetValue("ObjectType", value); _ObjectType = value; }
		}
		
		private global::System.DateTime? _ResetTimeStamp;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("ResetTimeStamp")]
		public global::System.DateTime? ResetTimeStamp
		{
			get { return _ResetTimeStamp; }
			set { this.SetValue("ResetTimeStamp", value); _ResetTimeStamp = value; }
		}
		
		private global::System.Byte? _State;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("State")]
		public global::System.Byte? State
		{
			get { return _State; }
			set { this.SetValue("State", value); _State = value; }
		}
		
		private global::System.Int32? _TriggerCount;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("TriggerCount")]
		public global::System.Int32? TriggerCount
		{
			get { return _TriggerCount; }
			set { this.SetValue("TriggerCount", value); _TriggerCount = value; }
		}
		
		private global::System.Int32? _TriggerTimeOffset;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("TriggerTimeOffset")]
		public global::System.Int32? TriggerTimeOffset
		{
			get { return _TriggerTimeOffset; }
			set { this.SetValue("TriggerTimeOffset", value); _TriggerTimeOffset = value; }
		}
		
		private global::System.DateTime? _TriggerTimeStamp;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("TriggerTimeStamp")]
		public global::System.DateTime? TriggerTimeStamp
		{
			get { return _TriggerTimeStamp; }
			set { this.SetValue("TriggerTimeStamp", value); _TriggerTimeStamp = value; }
		}
		
		private global::System.Byte? _WorkingState;
	
		[ValteMex.InformationService.Linq.PropertyAttribute("WorkingState")]
		public global::System.Byte? WorkingState
		{
			get { return _WorkingState; }
			set { this.SetValue("WorkingState", value); _WorkingState = value; }
		}
		
		/* Information Service methods proxies */
		
		public static T Acknowledge<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
		{
			// Invokes the server verb "Acknowledge" on "Orion.AlertStatus", passing the arguments
			// in the order given and typing the result as T. AcknowledgeAlert and AddNote below
			// follow the same pattern with their own verb names.
			return ValteMex.InformationService.Linq.SwisEntity.Invoke<T>(db, "Orion.AlertStatus", "Acknowledge", parameters);
		}
			
		public static void Acknowledge(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
		{
			// The void overload asks for the result as object and discards it, for callers that
			// only need the call to run.
			ValteMex.InformationService.Linq.SwisEntity.Invoke<object>(db, "Orion.AlertStatus", "Acknowledge", parameters);
		}
				
		public static T AcknowledgeAlert<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
		{
			// Same shape as Acknowledge, but it sends the verb name "AcknowledgeAlert"; the
			// argument count and order are not checked here.
			return ValteMex.InformationService.Linq.SwisEntity.Invoke<T>(db, "Orion.AlertStatus", "AcknowledgeAlert", parameters);
		}
			
		public static void AcknowledgeAlert(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
		{
			ValteMex.InformationService.Linq.SwisEntity.Invoke<object>(db, "Orion.AlertStatus", "AcknowledgeAlert", parameters);
		}
				
		public static T AddNote<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
		{
			// Forwards to the "AddNote" verb; whatever the parameters array holds is passed
			// through unchanged.
			return ValteMex.InformationService.Linq.SwisEntity.Invoke<T>(db, "Orion.AlertStatus", "AddNote", parameters);
		}
			
		public static void AddNote(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
		{
			ValteMex.InformationService.Linq.SwisEntity.Invoke<object>(db, "Orion.AlertStatus", "AddNote", parameters);
		}
				
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertStatus Create(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertStatus entityToCreate)
		{
			// Submits entityToCreate under the name "Orion.AlertStatus" and returns the
			// AlertStatus that SwisEntity.Create yields, not the argument itself.
			return ValteMex.InformationService.Linq.SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertStatus>(db, "Orion.AlertStatus", entityToCreate);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertStatus Create(ValteMex.InformationService.Linq.SwisContext db)
		{
			// Instance form of Create that submits this object. The caller gets back
			// SwisEntity.Create's result, and this method assigns none of this object's fields.
			return ValteMex.InformationService.Linq.SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertStatus>(db, "Orion.AlertStatus", this);
		}
		
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertStatus Read(ValteMex.InformationService.Linq.SwisContext db, string Uri)
		{
			// Looks up a record by an explicit Uri string, so no existing instance is needed.
			return ValteMex.InformationService.Linq.SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertStatus>(db, Uri);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertStatus Read(ValteMex.InformationService.Linq.SwisContext db)
		{
			// Reads using this instance's inherited Uri and returns what SwisEntity.Read gives
			// back; no field of this object is assigned here.
			return ValteMex.InformationService.Linq.SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertStatus>(db, this.Uri);
		}
				
		public static void Update(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertStatus entityToUpdate, string[] propertySet = null)
		{
			// propertySet defaults to null and is passed to SwisEntity.Update unchanged.
			ValteMex.InformationService.Linq.SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		
		public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet = null)
		{
			// Instance form of Update that sends this object with the optional property list.
			ValteMex.InformationService.Linq.SwisEntity.Update(db, this, propertySet);
		}
				
		public static void Delete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertStatus entityToDelete)
		{
			ValteMex.InformationService.Linq.SwisEntity.Delete(db, entityToDelete);
		}

		public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertStatus[] entitiesToDelete)
		{
			// Passes the whole array in one SwisEntity.BulkDelete call rather than looping over
			// Delete.
			ValteMex.InformationService.Linq.SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(ValteMex.InformationService.Linq.SwisContext db)
		{
			// Deletes this instance by passing itself to SwisEntity.Delete.
			ValteMex.InformationService.Linq.SwisEntity.Delete(db, this);
		}
	}
}
