/*
 * Maps the Orion.Dashboards.Instances entity onto a typed class. The constructor fills
 * propertyMapping with each property name's column, and each mapped setter passes the new value to
 * SetValue before storing it in its backing field. The CRUD and verb methods hand this object or
 * the caller's arguments to SwisEntity. GetLinks queries the context for Links whose Dashboards
 * navigation points at this object's Uri and caches the result in _Links, where AssociatedLinks
 * reads it; AssociatedLinks has nothing to return until GetLinks has run. The verb wrappers are
 * static and pass only the caller's parameters, so no instance state reaches them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion.Dashboards
{
    /// <summary>
    /// Inside this namespace Entity resolves to Orion.Dashboards.Entity, so IsSystem, LastUpdate,
    /// Owner, Private and UniqueKey, with their SetValue setters, are inherited from there.
    /// </summary>
    [EntityAttribute("Orion.Dashboards.Instances")]
    public class Instances : Entity, ISwisEntity
    {
        private int? _DashboardID;
        private string _Feature;
        private int? _ParentID;
        /// <summary>
        /// _Links is assigned only in GetLinks, so it stays null until that method has run.
        /// </summary>
        private List<object> _Links;

        public Instances()
        {
            // The base Entity constructor runs first and sets its own empty dictionary, and this
            // assignment replaces it. Dictionary.Add throws ArgumentException on a repeated key,
            // so adding a name that is already present would make every construction fail.
            propertyMapping = new Dictionary<string, string>();
            propertyMapping.Add("DashboardID", "dbo.Dashboard.DashboardID");
            propertyMapping.Add("DisplayName", "dbo.Dashboard.Title");
            propertyMapping.Add("Feature", "dbo.Dashboard.Feature");
            propertyMapping.Add("IsSystem", "dbo.Dashboard.IsSystem");
            propertyMapping.Add("LastUpdate", "dbo.Dashboard.LastUpdate");
            propertyMapping.Add("Owner", "dbo.Dashboard.Owner");
            propertyMapping.Add("ParentID", "dbo.Dashboard.ParentID");
            propertyMapping.Add("Private", "dbo.Dashboard.Private");
            propertyMapping.Add("UniqueKey", "dbo.Dashboard.UniqueKey");

        }
        
        /// <summary>
        /// DashboardID is the only property in this class flagged Key = true. It is nullable, so a
        /// new object has no value until one is set.
        /// </summary>
        [PropertyAttribute("DashboardID",  Key = true )]
        public int? DashboardID 
        { 
			get 
			{ 
					return _DashboardID;
			}
			set 
			{ 
				// SetValue runs before the field is written, so if it throws, _DashboardID keeps
				// its old value.
				SetValue("DashboardID", value);
				_DashboardID = value;
			}
		}
        
        [PropertyAttribute("Feature")]
        public string Feature 
        { 
			get 
			{ 
					return _Feature;
			}
			set 
			{ 
				SetValue("Feature", value);
				_Feature = value;
			}
		}
        
        /// <summary>
        /// IsActive is an auto-property, unlike the others here: its setter never calls SetValue
        /// and it has no propertyMapping entry.
        /// </summary>
        [PropertyAttribute("IsActive",  ReadOnly = true )]
        public bool? IsActive 
        { 
			get;
			set;
		}
        
        [PropertyAttribute("ParentID")]
        public int? ParentID 
        { 
			get 
			{ 
					return _ParentID;
			}
			set 
			{ 
				SetValue("ParentID", value);
				_ParentID = value;
			}
		}


		/// <summary>
		/// Used to navigate from an instance of Instances to Links through the "Links" navigation property
		/// </summary>
	    [PropertyAttribute("Links",  NavigationProperty = true)]
		public Links Links { get; set; }

	    /// <summary>
	    /// AssociatedLinks has no setter. ToList builds a fresh list on each read, so edits to the
	    /// returned list do not reach _Links.
	    /// </summary>
	    [PropertyAttribute("AssociatedLinks",  NavigationPropertyCollection = true)]
		public List<Links> AssociatedLinks 
		{
			get 
			{ 
				// The null-conditional turns a null result from CastCollection into a null return
				// instead of a NullReferenceException.
				return CastCollection<Links>(_Links)?.ToList(); 
			} 
		}

		///<summary>
		/// Gets a list of Links associated to this Instances
		///</summary>
		public List<Links> GetLinks(SwisContext ctx)
		{
			// Both checks run before any query is built. An empty Uri is also reported as
			// ArgumentNullException.
			if (ctx == null) 
			{
			    throw new ArgumentNullException("ctx");
            }

            if (string.IsNullOrEmpty(Uri))
            {
                throw new ArgumentNullException("Uri");
            }

			// ToList runs the query at once, so the list is a snapshot from this call; every call
			// queries again and replaces the cache.
			List<Links> list = ctx.Entity<Links>().Where(p => p.Dashboards.Uri == this.Uri).ToList();
			// Storing the list as List<object> lets AssociatedLinks cast it back to Links on later
			// reads without another query.
			_Links = CastCollection<object>(list);
			return list;
		}


		/// <summary>
		/// Each verb has two overloads: the generic one returns the result as T, and the other
		/// calls Invoke&lt;object&gt; and drops the result. T appears only in the return type and
		/// cannot be inferred, so a call without an explicit type argument binds to the non-generic
		/// overload. With no extra arguments, parameters is an empty array.
		/// </summary>
		public static T AddWidget<T>(SwisContext db, params object[] parameters)
			{
			    return SwisEntity.Invoke<T>(db, "Orion.Dashboards.Instances", "AddWidget", parameters);
			}
			
		public static void AddWidget(SwisContext db, params object[] parameters)
			{
			    SwisEntity.Invoke<object>(db, "Orion.Dashboards.Instances", "AddWidget", parameters);
			}
			
		public static T Clone<T>(SwisContext db, params object[] parameters)
			{
			    return SwisEntity.Invoke<T>(db, "Orion.Dashboards.Instances", "Clone", parameters);
			}
			
		public static void Clone(SwisContext db, params object[] parameters)
			{
			    SwisEntity.Invoke<object>(db, "Orion.Dashboards.Instances", "Clone", parameters);
			}
			
		public static T DereferenceWidget<T>(SwisContext db, params object[] parameters)
			{
			    return SwisEntity.Invoke<T>(db, "Orion.Dashboards.Instances", "DereferenceWidget", parameters);
			}
			
		public static void DereferenceWidget(SwisContext db, params object[] parameters)
			{
			    SwisEntity.Invoke<object>(db, "Orion.Dashboards.Instances", "DereferenceWidget", parameters);
			}
			
		public static T Export<T>(SwisContext db, params object[] parameters)
			{
			    return SwisEntity.Invoke<T>(db, "Orion.Dashboards.Instances", "Export", parameters);
			}
			
		public static void Export(SwisContext db, params object[] parameters)
			{
			    SwisEntity.Invoke<object>(db, "Orion.Dashboards.Instances", "Export", parameters);
			}
			
		public static T Import<T>(SwisContext db, params object[] parameters)
			{
			    return SwisEntity.Invoke<T>(db, "Orion.Dashboards.Instances", "Import", parameters);
			}
			
		public static void Import(SwisContext db, params object[] parameters)
			{
			    SwisEntity.Invoke<object>(db, "Orion.Dashboards.Instances", "Import", parameters);
			}
			
		public static T RemoveWidget<T>(SwisContext db, params object[] parameters)
			{
			    return SwisEntity.Invoke<T>(db, "Orion.Dashboards.Instances", "RemoveWidget", parameters);
			}
			
		public static void RemoveWidget(SwisContext db, params object[] parameters)
			{
			    SwisEntity.Invoke<object>(db, "Orion.Dashboards.Instances", "RemoveWidget", parameters);
			}
			
		public static T RestoreToOriginal<T>(SwisContext db, params object[] parameters)
			{
			    return SwisEntity.Invoke<T>(db, "Orion.Dashboards.Instances", "RestoreToOriginal", parameters);
			}
			
		public static void RestoreToOriginal(SwisContext db, params object[] parameters)
			{
			    SwisEntity.Invoke<object>(db, "Orion.Dashboards.Instances", "RestoreToOriginal", parameters);
			}
			
		public static T SetVisibility<T>(SwisContext db, params object[] parameters)
			{
			    return SwisEntity.Invoke<T>(db, "Orion.Dashboards.Instances", "SetVisibility", parameters);
			}
			
		public static void SetVisibility(SwisContext db, params object[] parameters)
			{
			    SwisEntity.Invoke<object>(db, "Orion.Dashboards.Instances", "SetVisibility", parameters);
			}
			
		public static T UpdateWidgetLocation<T>(SwisContext db, params object[] parameters)
			{
			    return SwisEntity.Invoke<T>(db, "Orion.Dashboards.Instances", "UpdateWidgetLocation", parameters);
			}
			
		public static void UpdateWidgetLocation(SwisContext db, params object[] parameters)
			{
			    SwisEntity.Invoke<object>(db, "Orion.Dashboards.Instances", "UpdateWidgetLocation", parameters);
			}
			
		public static T WidgetToReference<T>(SwisContext db, params object[] parameters)
			{
			    return SwisEntity.Invoke<T>(db, "Orion.Dashboards.Instances", "WidgetToReference", parameters);
			}
			
		public static void WidgetToReference(SwisContext db, params object[] parameters)
			{
			    SwisEntity.Invoke<object>(db, "Orion.Dashboards.Instances", "WidgetToReference", parameters);
			}

       /// <summary>
        /// Used to Create an object of type Instances 
        /// </summary>
        public static Instances Create (SwisContext db, Instances entityToCreate) 
        {
            // Create is the only CRUD call here that names the entity type; Read, Update and
            // Delete pass just the context with the object or Uri.
            return SwisEntity.Create<Instances>(db, "Orion.Dashboards.Instances", entityToCreate);
        }

         /// <summary>
        /// Used to Create an object of type Instances 
        /// </summary>
        public Instances Create (SwisContext db)
        {
            // None of these methods is virtual, and this overload has the same signature as the
            // base Entity's Create(SwisContext). A reference typed as Entity therefore calls the
            // base version, which names Orion.Dashboards.Entity instead.
            return SwisEntity.Create<Instances>(db, "Orion.Dashboards.Instances", this);
        }

        /// <summary>
        /// Used to Read an object of type Instances 
        /// </summary>
        public static Instances Read (SwisContext db, string Uri)
        {
            return SwisEntity.Read<Instances>(db, Uri);
        }

         /// <summary>
        /// Used to Read an object of type Instances 
		/// </summary>
        public Instances Read (SwisContext db)
        {
            // This overload reads by the object's own Uri and returns the result; nothing in the
            // method copies that result into this object.
            return SwisEntity.Read<Instances>(db, Uri);
        }

        /// <summary>
        /// Used to Update an object of type Instances 
		/// </summary>
        public static void Update (SwisContext db, Instances entityToUpdate, string[] propertySet=null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /// <summary>
        /// Used to Update an object of type Instances 
        /// </summary>
        public void Update (SwisContext db, string[] propertySet = null) 
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Used to Delete an object of type Instances 
        /// </summary>
        public static void Delete (SwisContext db, Instances entityToDelete) 
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Used to Delete an array of type Instances 
        /// </summary>
        public static void BulkDelete(SwisContext db, Instances[] entitiesToDelete)
        {
            SwisContext db1 = db;
            // Instances[] converts to object[] by array covariance, so objectArray is the same
            // array, not a copy. Storing a non-Instances element through it would throw
            // ArrayTypeMismatchException.
            object[] objectArray = entitiesToDelete;
            SwisEntity.BulkDelete(db1, objectArray);
        }

        /// <summary>
        /// Used to Delete an object of type Instances 
        /// </summary>
        public void Delete (SwisContext db) 
        {
            SwisEntity.Delete(db, this);
        }
    }
}
