/*
 * Maps a web resource row to a typed object with an ID and a Type, and links it to two related
 * sets: ResourceSetting rows and View rows. Each set has a single navigation auto-property, a
 * cache list that only its Get method fills, and an Associated getter that copies the cache into a
 * new typed list. GetUserSettings and GetViews each query through the context, filter on this
 * instance's Uri and store what they fetch. The CRUD methods forward to SwisEntity.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    
    
    [EntityAttribute("Orion.Web.Resource")]
    public class Resource : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        
        /// <summary>
        /// ID maps to the WebResourceID column, so the property name and the column name differ.
        /// </summary>
        private Nullable<int> _ID;
        
        private string _Type;
        
        /// <summary>
        /// There is one cache per relation, so calling GetUserSettings leaves _Views unchanged, and
        /// the reverse.
        /// </summary>
        private List<object> _UserSettings;
        private List<object> _Views;
        
        public Resource()
        {
            // Only ID and Type have column entries. ID is renamed to
            // dbo.WebResource.WebResourceID.
            this.propertyMapping = new Dictionary<string, string>
                {
                                    { "ID", "dbo.WebResource.WebResourceID" }, 
                { "Type", "dbo.WebResource.Type" }
                };
        }
        
        [PropertyAttribute("ID", Key=true)]
        public Nullable<int> ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this.SetValue("ID", value);
                this._ID = value;
            }
        }
        
        [PropertyAttribute("Type")]
        public string Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                this.SetValue("Type", value);
                this._Type = value;
            }
        }

		/// <summary>
		/// Holds one ResourceSetting, while AssociatedUserSettings holds the fetched list.
		/// ResourceSetting.GetResource filters on this navigation.
		/// </summary>
		[PropertyAttribute("UserSettings", NavigationProperty=true)]
		public ResourceSetting UserSettings { get; set; }
		
		
        [PropertyAttribute("AssociatedUserSettings", NavigationPropertyCollection=true)]
        public List<ResourceSetting> AssociatedUserSettings
        {
			get
			{
				var results = CastCollection< ResourceSetting >(this._UserSettings);
                if (results != null)
 				{
                    // ToList returns a new list on each read, so changes to it leave _UserSettings
                    // as it was.
                    return results.ToList();
                }
                return null;
            }
        }

        public List<ResourceSetting> GetUserSettings(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            // Throws ArgumentNullException for a null or empty Uri, since the filter below needs a
            // value to compare against.
            if (String.IsNullOrEmpty(Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // Matches settings whose Resource navigation has this Uri. ToList runs the query now,
            // so Uri is read at this call.
            var results = ctx.Entity< ResourceSetting >().Where(p => p.Resource.Uri == Uri).ToList();
            // Replaces any earlier cached settings with this snapshot as objects.
            _UserSettings = CastCollection< object >(results);
            return results;
        }
        
		/// <summary>
		/// Holds one View, while AssociatedViews holds the fetched list. It is an auto-property, so
		/// assigning it bypasses SetValue.
		/// </summary>
		[PropertyAttribute("Views", NavigationProperty=true)]
		public View Views { get; set; }
		
		
        [PropertyAttribute("AssociatedViews", NavigationPropertyCollection=true)]
        public List<View> AssociatedViews
        {
			get
			{
				var results = CastCollection< View >(this._Views);
                if (results != null)
 				{
                    return results.ToList();
                }
                return null;
            }
        }

        public List<View> GetViews(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (String.IsNullOrEmpty(Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // Filters through View.Resources, so a view is returned when that navigation's Uri
            // equals this instance's Uri.
            var results = ctx.Entity< View >().Where(p => p.Resources.Uri == Uri).ToList();
            // Only this assignment feeds AssociatedViews, so that getter reflects the last
            // GetViews call.
            _Views = CastCollection< object >(results);
            return results;
        }
        
		
		
		/// Methods

	    public static Resource Create(SwisContext db, Resource entityToCreate)
		{
			// The entity name repeats the EntityAttribute value. Both must change together.
			return SwisEntity.Create<Resource>(db, "Orion.Web.Resource", entityToCreate);
		}
		/// <summary>
		/// Create this entity
		/// </summary>
		public Resource Create(SwisContext db)
		{
			return SwisEntity.Create<Resource>(db, "Orion.Web.Resource", this);
		}
		public static Resource Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<Resource>(db, Uri);
		}
		/// <summary>
		/// Read this entity
		/// </summary>
		public Resource Read(SwisContext db)
		{
			// Uses this instance's Uri, which must already be set.
			return SwisEntity.Read<Resource>(db, Uri);
		}
		public static void Update(SwisContext db, Resource entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		/// <summary>
		/// Updates this entity
		/// </summary>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}
		public static void Delete(SwisContext db, Resource entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}
		public static void BulkDelete(SwisContext db, Resource[] entitiesToDelete)
		{
			// Forwards the array as given to SwisEntity.BulkDelete.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		/// <summary>
		/// Deletes this entity
		/// </summary>
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
