/*
 * Maps the Orion.EventTypes entity, with thirteen scalar properties keyed by EventType and two
 * navigation links that have cached lists. Each scalar setter passes the value to SetValue before
 * storing it, and the constructor maps every scalar property to a dbo.EventTypes name. GetEvents
 * and GetOrionFeature query the context for related rows by this entity's Uri and cache the result
 * in a private object list. The matching Associated properties read that cache back as a typed
 * copy. CRUD wrappers forward to SwisEntity, and the class has no entity verbs.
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
	[EntityAttribute("Orion.EventTypes")]
	public class EventTypes : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		/// <summary>
		/// Value-type fields are nullable, so an unset value stays null and can be told apart from
		/// 0 or false.
		/// </summary>
		private Int32? _BackColor;
		
		[PropertyAttribute("BackColor")]
		public Int32? BackColor {
			get	{
				return _BackColor;
			}
			set {
				SetValue("BackColor", value);
				_BackColor = value;
			}
		}
		
		private Boolean? _Bold;
		
		[PropertyAttribute("Bold")]
		public Boolean? Bold {
			get	{
				return _Bold;
			}
			set {
				SetValue("Bold", value);
				_Bold = value;
			}
		}
		
		private Int32? _EventType;
		
		/// <summary>
		/// This is the only property in the class marked Key = true.
		/// </summary>
		[PropertyAttribute("EventType", Key = true)]
		public Int32? EventType {
			get	{
				return _EventType;
			}
			set {
				SetValue("EventType", value);
				_EventType = value;
			}
		}
		
		private String _Icon;
		
		[PropertyAttribute("Icon")]
		public String Icon {
			get	{
				return _Icon;
			}
			set {
				SetValue("Icon", value);
				_Icon = value;
			}
		}
		
		private Boolean? _Mute;
		
		[PropertyAttribute("Mute")]
		public Boolean? Mute {
			get	{
				return _Mute;
			}
			set {
				SetValue("Mute", value);
				_Mute = value;
			}
		}
		
		private String _Name;
		
		[PropertyAttribute("Name")]
		public String Name {
			get	{
				return _Name;
			}
			set {
				SetValue("Name", value);
				_Name = value;
			}
		}
		
		private Boolean? _Notify;
		
		[PropertyAttribute("Notify")]
		public Boolean? Notify {
			get	{
				return _Notify;
			}
			set {
				SetValue("Notify", value);
				_Notify = value;
			}
		}
		
		private String _NotifyMessage;
		
		[PropertyAttribute("NotifyMessage")]
		public String NotifyMessage {
			get	{
				return _NotifyMessage;
			}
			set {
				SetValue("NotifyMessage", value);
				_NotifyMessage = value;
			}
		}
		
		private String _NotifySubject;
		
		[PropertyAttribute("NotifySubject")]
		public String NotifySubject {
			get	{
				return _NotifySubject;
			}
			set {
				SetValue("NotifySubject", value);
				_NotifySubject = value;
			}
		}
		
		private String _OrionFeatureName;
		
		[PropertyAttribute("OrionFeatureName")]
		public String OrionFeatureName {
			get	{
				return _OrionFeatureName;
			}
			set {
				SetValue("OrionFeatureName", value);
				_OrionFeatureName = value;
			}
		}
		
		private Boolean? _Record;
		
		[PropertyAttribute("Record")]
		public Boolean? Record {
			get	{
				return _Record;
			}
			set {
				SetValue("Record", value);
				_Record = value;
			}
		}
		
		/// <summary>
		/// Byte? limits a set Sort value to the range 0 to 255.
		/// </summary>
		private Byte? _Sort;
		
		[PropertyAttribute("Sort")]
		public Byte? Sort {
			get	{
				return _Sort;
			}
			set {
				SetValue("Sort", value);
				_Sort = value;
			}
		}
		
		private String _Sound;
		
		[PropertyAttribute("Sound")]
		public String Sound {
			get	{
				return _Sound;
			}
			set {
				SetValue("Sound", value);
				_Sound = value;
			}
		}
		
		/// <summary>
		/// This holds a single related Events object; as an auto-property it bypasses SetValue and
		/// is separate from the _Events cache below.
		/// </summary>
		[PropertyAttribute("Events", NavigationProperty = true)]
		public Events Events { get; set; }
		
		/// <summary>
		/// Holds the list from the last GetEvents call as plain objects, and stays unset until that
		/// call.
		/// </summary>
		private List<object> _Events;
		
		[PropertyAttribute("AssociatedEvents", NavigationPropertyCollection = true)]
		public List<Events> AssociatedEvents {
			// Reads only the cache and never queries, so it holds nothing from the server until
			// GetEvents runs; ToList builds a new list on every get, so edits to the returned list
			// don't reach the cache.
			get {
				var collection = this.CastCollection<Events>(_Events);
				
				if(collection != null)
					return collection.ToList<Events>();
				return null;
			}
		}
		
		public List<Events> GetEvents(SwisContext ctx)
		{			if(ctx == null)
				throw new ArgumentNullException("ctx");
			
			// An empty Uri is rejected too, with ArgumentNullException, because the query below
			// matches on it.
			if (string.IsNullOrEmpty(Uri))
				throw new ArgumentNullException("Uri");
			
			// Selects the Events whose EventTypeProperties navigation points back at this entity
			// by Uri, and materialises them with ToList.
			List<Events> collection = ctx.Entity<Events>().Where<Events>(p => p.EventTypeProperties.Uri == Uri).ToList<Events>();
			
			// Overwrites any earlier cache, so AssociatedEvents reflects only the most recent
			// call.
			this._Events = this.CastCollection<object>(collection);
			return collection;
		}
		
		[PropertyAttribute("OrionFeature", NavigationProperty = true)]
		public Features OrionFeature { get; set; }
		
		private List<object> _OrionFeature;
		
		[PropertyAttribute("AssociatedOrionFeature", NavigationPropertyCollection = true)]
		public List<Features> AssociatedOrionFeature {
			get {
				var collection = this.CastCollection<Features>(_OrionFeature);
				
				if(collection != null)
					return collection.ToList<Features>();
				return null;
			}
		}
		
		public List<Features> GetOrionFeature(SwisContext ctx)
		{			if(ctx == null)
				throw new ArgumentNullException("ctx");
			
			if (string.IsNullOrEmpty(Uri))
				throw new ArgumentNullException("Uri");
			
			// Filters Features by the Uri of their Events navigation against this entity's Uri;
			// the result is cached the same way for AssociatedOrionFeature.
			List<Features> collection = ctx.Entity<Features>().Where<Features>(p => p.Events.Uri == Uri).ToList<Features>();
			
			this._OrionFeature = this.CastCollection<object>(collection);
			return collection;
		}
		
		
		public EventTypes()
		{
			// Names are qualified with dbo.EventTypes, one entry per scalar property; the
			// navigation properties have no entry.
			this.propertyMapping = new Dictionary<string, string>{
				{"BackColor", "dbo.EventTypes.BackColor"},
				{"Bold", "dbo.EventTypes.Bold"},
				{"EventType", "dbo.EventTypes.EventType"},
				{"Icon", "dbo.EventTypes.Icon"},
				{"Mute", "dbo.EventTypes.Mute"},
				{"Name", "dbo.EventTypes.Name"},
				{"Notify", "dbo.EventTypes.Notify"},
				{"NotifyMessage", "dbo.EventTypes.NotifyMessage"},
				{"NotifySubject", "dbo.EventTypes.NotifySubject"},
				{"OrionFeatureName", "dbo.EventTypes.OrionFeatureName"},
				{"Record", "dbo.EventTypes.Record"},
				{"Sort", "dbo.EventTypes.Sort"},
				{"Sound", "dbo.EventTypes.Sound"}
			};
		}
		#region InvokeMethods
		#endregion
		
		/// <summary>
		/// The static forms take the entity to act on and the instance forms pass this; Read on an
		/// instance uses its own Uri.
		/// </summary>
		public static EventTypes Create(SwisContext db, EventTypes entityToCreate)
		{
			return SwisEntity.Create<EventTypes>(db, "Orion.EventTypes", entityToCreate);
		}
		
		public EventTypes Create(SwisContext db)
		{
			return SwisEntity.Create<EventTypes>(db, "Orion.EventTypes", this);
		}
		
		public static EventTypes Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<EventTypes>(db, Uri);
		}
		
		public EventTypes Read(SwisContext db)
		{
			return SwisEntity.Read<EventTypes>(db, Uri);
		}
		
		public static void Update(SwisContext db, EventTypes entityToUpdate, string[] propertySet =null)
		{
			SwisEntity.Update(db, (object)entityToUpdate, propertySet);
		}
		
		public void Update(SwisContext db, string[] propertySet =null)
		{
			SwisEntity.Update(db, (object)this, propertySet);
		}
		
		public static void Delete(SwisContext db, EventTypes entityToDelete)
		{
			SwisEntity.Delete(db, (object)entityToDelete);
		}
		
		public static void BulkDelete(SwisContext db, EventTypes[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, (object)this);
		}
	}
}
