/*
 * Maps the Orion.Dashboards.Widgets entity onto a typed class. The constructor fills
 * propertyMapping, each mapped setter passes the new value to SetValue before storing it, and the
 * CRUD and verb calls go to SwisEntity. GetLinks fetches the Links whose Widgets navigation points
 * at this object's Uri and caches them in _Links for AssociatedLinks, which has nothing to return
 * until GetLinks runs. The four verb pairs are static and use only the caller's parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion.Dashboards
{
    /// <summary>
    /// Entity here is Orion.Dashboards.Entity, so IsSystem, LastUpdate, Owner, Private and
    /// UniqueKey are inherited rather than declared in this class.
    /// </summary>
    [EntityAttribute("Orion.Dashboards.Widgets")]
    public class Widgets : Entity, ISwisEntity
    {
        private string _Configuration;
        private string _Subtitle;
        private string _Type;
        private int? _WidgetID;
        private List<object> _Links;

        public Widgets()
        {
            // This replaces the empty dictionary that the base constructor created. The eleven
            // keys below must stay distinct, because Dictionary.Add throws on a repeat and would
            // break every construction.
            propertyMapping = new Dictionary<string, string>();
            propertyMapping.Add("Configuration", "dbo.Widget.Configuration");
            propertyMapping.Add("Description", "dbo.Widget.Description");
            propertyMapping.Add("DisplayName", "dbo.Widget.Title");
            propertyMapping.Add("IsSystem", "dbo.Widget.IsSystem");
            propertyMapping.Add("LastUpdate", "dbo.Widget.LastUpdate");
            propertyMapping.Add("Owner", "dbo.Widget.Owner");
            propertyMapping.Add("Private", "dbo.Widget.Private");
            propertyMapping.Add("Subtitle", "dbo.Widget.Subtitle");
            propertyMapping.Add("Type", "dbo.Widget.Type");
            propertyMapping.Add("UniqueKey", "dbo.Widget.UniqueKey");
            propertyMapping.Add("WidgetID", "dbo.Widget.WidgetID");

        }
        
        [PropertyAttribute("Configuration")]
        public string Configuration 
        { 
			get 
			{ 
					return _Configuration;
			}
			set 
			{ 
				SetValue("Configuration", value);
				_Configuration = value;
			}
		}
        
        [PropertyAttribute("Subtitle")]
        public string Subtitle 
        { 
			get 
			{ 
					return _Subtitle;
			}
			set 
			{ 
				SetValue("Subtitle", value);
				_Subtitle = value;
			}
		}
        
        [PropertyAttribute("Type")]
        public string Type 
        { 
			get 
			{ 
					return _Type;
			}
			set 
			{ 
				SetValue("Type", value);
				_Type = value;
			}
		}
        
        /// <summary>
        /// WidgetID is the only Key property in this class. GetLinks still matches on Uri, not on
        /// this ID.
        /// </summary>
        [PropertyAttribute("WidgetID",  Key = true )]
        public int? WidgetID 
        { 
			get 
			{ 
					return _WidgetID;
			}
			set 
			{ 
				SetValue("WidgetID", value);
				_WidgetID = value;
			}
		}


		/// <summary>
		/// Used to navigate from an instance of Widgets to Links through the "Links" navigation property
		/// </summary>
	    [PropertyAttribute("Links",  NavigationProperty = true)]
		public Links Links { get; set; }

	    [PropertyAttribute("AssociatedLinks",  NavigationPropertyCollection = true)]
		public List<Links> AssociatedLinks 
		{
			get 
			{ 
				// ToList returns a fresh list on each read; a null result from CastCollection
				// comes back as null.
				return CastCollection<Links>(_Links)?.ToList(); 
			} 
		}

		///<summary>
		/// Gets a list of Links associated to this Widgets
		///</summary>
		public List<Links> GetLinks(SwisContext ctx)
		{
			// A null context, or a Uri that is null or empty, throws before any query is built.
			if (ctx == null) 
			{
			    throw new ArgumentNullException("ctx");
            }

            if (string.IsNullOrEmpty(Uri))
            {
                throw new ArgumentNullException("Uri");
            }

			// Unlike Instances.GetLinks, this filters on each Link's Widgets navigation. ToList
			// runs the query now, and each call replaces the cache.
			List<Links> list = ctx.Entity<Links>().Where(p => p.Widgets.Uri == this.Uri).ToList();
			_Links = CastCollection<object>(list);
			return list;
		}


		/// <summary>
		/// As in Instances, the generic overload returns the result as T and the non-generic one
		/// discards it. T cannot be inferred, so the generic one needs an explicit type argument.
		/// </summary>
		public static T Clone<T>(SwisContext db, params object[] parameters)
			{
			    return SwisEntity.Invoke<T>(db, "Orion.Dashboards.Widgets", "Clone", parameters);
			}
			
		public static void Clone(SwisContext db, params object[] parameters)
			{
			    SwisEntity.Invoke<object>(db, "Orion.Dashboards.Widgets", "Clone", parameters);
			}
			
		public static T Export<T>(SwisContext db, params object[] parameters)
			{
			    return SwisEntity.Invoke<T>(db, "Orion.Dashboards.Widgets", "Export", parameters);
			}
			
		public static void Export(SwisContext db, params object[] parameters)
			{
			    SwisEntity.Invoke<object>(db, "Orion.Dashboards.Widgets", "Export", parameters);
			}
			
		public static T Import<T>(SwisContext db, params object[] parameters)
			{
			    return SwisEntity.Invoke<T>(db, "Orion.Dashboards.Widgets", "Import", parameters);
			}
			
		public static void Import(SwisContext db, params object[] parameters)
			{
			    SwisEntity.Invoke<object>(db, "Orion.Dashboards.Widgets", "Import", parameters);
			}
			
		public static T RemoveAllLinks<T>(SwisContext db, params object[] parameters)
			{
			    return SwisEntity.Invoke<T>(db, "Orion.Dashboards.Widgets", "RemoveAllLinks", parameters);
			}
			
		public static void RemoveAllLinks(SwisContext db, params object[] parameters)
			{
			    SwisEntity.Invoke<object>(db, "Orion.Dashboards.Widgets", "RemoveAllLinks", parameters);
			}

       /// <summary>
        /// Used to Create an object of type Widgets 
        /// </summary>
        public static Widgets Create (SwisContext db, Widgets entityToCreate) 
        {
            // Only Create names Orion.Dashboards.Widgets. The instance overloads below share
            // signatures with the base Entity's methods, so a call through an Entity-typed
            // reference reaches the base version.
            return SwisEntity.Create<Widgets>(db, "Orion.Dashboards.Widgets", entityToCreate);
        }

         /// <summary>
        /// Used to Create an object of type Widgets 
        /// </summary>
        public Widgets Create (SwisContext db)
        {
            return SwisEntity.Create<Widgets>(db, "Orion.Dashboards.Widgets", this);
        }

        /// <summary>
        /// Used to Read an object of type Widgets 
        /// </summary>
        public static Widgets Read (SwisContext db, string Uri)
        {
            return SwisEntity.Read<Widgets>(db, Uri);
        }

         /// <summary>
        /// Used to Read an object of type Widgets 
		/// </summary>
        public Widgets Read (SwisContext db)
        {
            // Reads by this object's Uri and returns the result without changing this object.
            return SwisEntity.Read<Widgets>(db, Uri);
        }

        /// <summary>
        /// Used to Update an object of type Widgets 
		/// </summary>
        public static void Update (SwisContext db, Widgets entityToUpdate, string[] propertySet=null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /// <summary>
        /// Used to Update an object of type Widgets 
        /// </summary>
        public void Update (SwisContext db, string[] propertySet = null) 
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Used to Delete an object of type Widgets 
        /// </summary>
        public static void Delete (SwisContext db, Widgets entityToDelete) 
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Used to Delete an array of type Widgets 
        /// </summary>
        public static void BulkDelete(SwisContext db, Widgets[] entitiesToDelete)
        {
            SwisContext db1 = db;
            // This is a reference conversion by array covariance, not a copy, so writing a
            // non-Widgets element through objectArray would throw ArrayTypeMismatchException.
            object[] objectArray = entitiesToDelete;
            SwisEntity.BulkDelete(db1, objectArray);
        }

        /// <summary>
        /// Used to Delete an object of type Widgets 
        /// </summary>
        public void Delete (SwisContext db) 
        {
            SwisEntity.Delete(db, this);
        }
    }
}
