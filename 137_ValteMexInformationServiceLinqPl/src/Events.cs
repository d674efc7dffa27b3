/*
 * Maps the Orion.Events entity, keyed by EventID, with scalar properties, three navigation links
 * and one entity verb. Scalar setters call SetValue before writing their field. Each Get method
 * checks its arguments, queries the context for related rows whose Events navigation carries this
 * entity's Uri, and caches them. The matching Associated property returns a copy of that cache
 * without querying. Acknowledge goes through SwisEntity.Invoke, and CRUD calls forward to
 * SwisEntity in static and instance forms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using ValteMex.InformationService.Linq.Plugins.OLM;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// Unlike the sibling classes, this one derives from MixedObjectType rather than System.Entity,
	/// so the unqualified SetValue and Uri used here come from that base.
	/// </summary>
	[EntityAttribute("Orion.Events")]
	public class Events : MixedObjectType, ISwisEntity
	{
		private Boolean? _Acknowledged;
		
		[PropertyAttribute("Acknowledged")]
		public Boolean? Acknowledged {
			get	{
				return _Acknowledged;
			}
			set {
				SetValue("Acknowledged", value);
				_Acknowledged = value;
			}
		}
		
		/// <summary>
		/// EngineID holds the raw value; the Engine navigation below is a separate property, and
		/// this class does not keep the two in step.
		/// </summary>
		private Int32? _EngineID;
		
		[PropertyAttribute("EngineID")]
		public Int32? EngineID {
			get	{
				return _EngineID;
			}
			set {
				SetValue("EngineID", value);
				_EngineID = value;
			}
		}
		
		private Int32? _EventID;
		
		[PropertyAttribute("EventID", Key = true)]
		public Int32? EventID {
			get	{
				return _EventID;
			}
			set {
				SetValue("EventID", value);
				_EventID = value;
			}
		}
		
		private DateTime? _EventTime;
		
		[PropertyAttribute("EventTime")]
		public DateTime? EventTime {
			get	{
				return _EventTime;
			}
			set {
				SetValue("EventTime", value);
				_EventTime = value;
			}
		}
		
		private Int32? _EventType;
		
		[PropertyAttribute("EventType")]
		public Int32? EventType {
			get	{
				return _EventType;
			}
			set {
				SetValue("EventType", value);
				_EventType = value;
			}
		}
		
		private String _Message;
		
		[PropertyAttribute("Message")]
		public String Message {
			get	{
				return _Message;
			}
			set {
				SetValue("Message", value);
				_Message = value;
			}
		}
		
		private String _NetObjectValue;
		
		[PropertyAttribute("NetObjectValue")]
		public String NetObjectValue {
			get	{
				return _NetObjectValue;
			}
			set {
				SetValue("NetObjectValue", value);
				_NetObjectValue = value;
			}
		}
		
		/// <summary>
		/// The setter stores the caller's array reference itself, so later changes to that array
		/// also show through TimeStamp.
		/// </summary>
		private Byte[] _TimeStamp;
		
		[PropertyAttribute("TimeStamp")]
		public Byte[] TimeStamp {
			get	{
				return _TimeStamp;
			}
			set {
				SetValue("TimeStamp", value);
				_TimeStamp = value;
			}
		}
		
		/// <summary>
		/// A single related engine, set directly without SetValue; the _Engine cache below is
		/// filled only by GetEngine.
		/// </summary>
		[PropertyAttribute("Engine", NavigationProperty = true)]
		public Engines Engine { get; set; }
		
		private List<object> _Engine;
		
		[PropertyAttribute("AssociatedEngine", NavigationPropertyCollection = true)]
		public List<Engines> AssociatedEngine {
			// Returns a new typed copy of the last GetEngine result; it never queries, so
			// GetEngine has to be called first.
			get {
				var collection = this.CastCollection<Engines>(_Engine);
				
				if(collection != null)
					return collection.ToList<Engines>();
				return null;
			}
		}
		
		public List<Engines> GetEngine(SwisContext ctx)
		{			if(ctx == null)
				throw new ArgumentNullException("ctx");
			
			// An empty Uri throws as well, because the query needs it to match related rows.
			if (string.IsNullOrEmpty(Uri))
				throw new ArgumentNullException("Uri");
			
			// Selects Engines whose Events navigation has this entity's Uri, then materialises
			// them with ToList before caching.
			List<Engines> collection = ctx.Entity<Engines>().Where<Engines>(p => p.Events.Uri == Uri).ToList<Engines>();
			
			this._Engine = this.CastCollection<object>(collection);
			return collection;
		}
		
		[PropertyAttribute("EventTypeProperties", NavigationProperty = true)]
		public EventTypes EventTypeProperties { get; set; }
		
		private List<object> _EventTypeProperties;
		
		[PropertyAttribute("AssociatedEventTypeProperties", NavigationPropertyCollection = true)]
		public List<EventTypes> AssociatedEventTypeProperties {
			get {
				var collection = this.CastCollection<EventTypes>(_EventTypeProperties);
				
				if(collection != null)
					return collection.ToList<EventTypes>();
				return null;
			}
		}
		
		public List<EventTypes> GetEventTypeProperties(SwisContext ctx)
		{			if(ctx == null)
				throw new ArgumentNullException("ctx");
			
			if (string.IsNullOrEmpty(Uri))
				throw new ArgumentNullException("Uri");
			
			// Follows the same pattern for EventTypes, comparing the Events navigation on each
			// EventTypes row with this Uri.
			List<EventTypes> collection = ctx.Entity<EventTypes>().Where<EventTypes>(p => p.Events.Uri == Uri).ToList<EventTypes>();
			
			this._EventTypeProperties = this.CastCollection<object>(collection);
			return collection;
		}
		
		[PropertyAttribute("Nodes", NavigationProperty = true)]
		public Nodes Nodes { get; set; }
		
		private List<object> _Nodes;
		
		[PropertyAttribute("AssociatedNodes", NavigationPropertyCollection = true)]
		public List<Nodes> AssociatedNodes {
			get {
				var collection = this.CastCollection<Nodes>(_Nodes);
				
				if(collection != null)
					return collection.ToList<Nodes>();
				return null;
			}
		}
		
		public List<Nodes> GetNodes(SwisContext ctx)
		{			if(ctx == null)
				throw new ArgumentNullException("ctx");
			
			if (string.IsNullOrEmpty(Uri))
				throw new ArgumentNullException("Uri");
			
			List<Nodes> collection = ctx.Entity<Nodes>().Where<Nodes>(p => p.Events.Uri == Uri).ToList<Nodes>();
			
			// Replaces any earlier cache, so AssociatedNodes shows only the most recent result.
			this._Nodes = this.CastCollection<object>(collection);
			return collection;
		}
		
		
		public Events()
		{
			// Eleven entries map names to dbo.Events names; NetObjectID, NetObjectType and
			// NetworkNode have keys here but no property declared in this class.
			this.propertyMapping = new Dictionary<string, string>{
				{"Acknowledged", "dbo.Events.Acknowledged"},
				{"EngineID", "dbo.Events.EngineID"},
				{"EventID", "dbo.Events.EventID"},
				{"EventTime", "dbo.Events.EventTime"},
				{"EventType", "dbo.Events.EventType"},
				{"Message", "dbo.Events.Message"},
				{"NetObjectID", "dbo.Events.NetObjectID"},
				{"NetObjectType", "dbo.Events.NetObjectType"},
				{"NetObjectValue", "dbo.Events.NetObjectValue"},
				{"NetworkNode", "dbo.Events.NetworkNode"},
				{"TimeStamp", "dbo.Events.TimeStamp"}
			};
		}
		#region InvokeMethods
		/// <summary>
		/// The generic form returns the verb's result as T, and the non-generic form below discards
		/// it; arguments go to Invoke in the order given.
		/// </summary>
		public static T Acknowledge<T>(SwisContext db, params Object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Events", "Acknowledge", parameters);
		}
		
		public static void Acknowledge(SwisContext db, params Object[] parameters)
		{
			SwisEntity.Invoke<Object>(db, "Orion.Events", "Acknowledge", parameters);
		}
		#endregion
		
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
		/// Reads by this instance's Uri; the instance itself isn't passed, so the fresh copy
		/// arrives only as the return value.
		/// </summary>
		public Events Read(SwisContext db)
		{
			return SwisEntity.Read<Events>(db, Uri);
		}
		
		public static void Update(SwisContext db, Events entityToUpdate, string[] propertySet =null)
		{
			SwisEntity.Update(db, (object)entityToUpdate, propertySet);
		}
		
		public void Update(SwisContext db, string[] propertySet =null)
		{
			SwisEntity.Update(db, (object)this, propertySet);
		}
		
		public static void Delete(SwisContext db, Events entityToDelete)
		{
			SwisEntity.Delete(db, (object)entityToDelete);
		}
		
		public static void BulkDelete(SwisContext db, Events[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, (object)this);
		}
	}
}
