/*
 * Maps one web resource setting, with a Name, a Value and a WebResourceID, to a typed object whose
 * four scalar properties map to dbo.WebResourceSetting columns. GetResource fetches the Resource
 * entities whose UserSettings navigation has this instance's Uri, caches them in _Resource and
 * returns them. AssociatedResource copies the cache into a new list on each read. This is the
 * reverse of Resource.GetUserSettings. The CRUD calls forward to SwisEntity.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    
    
    [EntityAttribute("Orion.Web.ResourceSetting")]
    public class ResourceSetting : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        
        /// <summary>
        /// ID maps to the WebResourceSettingID column, not to a column named ID.
        /// </summary>
        private Nullable<int> _ID;
        
        private string _Name;
        
        private string _Value;
        
        /// <summary>
        /// This is an ordinary scalar. Setting it does not change the Resource navigation property,
        /// and setting Resource does not change it.
        /// </summary>
        private Nullable<int> _WebResourceID;
        
        /// <summary>
        /// Holds the last GetResource result as objects. In this class only GetResource assigns it,
        /// so it is null until that call.
        /// </summary>
        private List<object> _Resource;
        
        public ResourceSetting()
        {
            // Each scalar property has a column entry. Resource and AssociatedResource have none.
            this.propertyMapping = new Dictionary<string, string>
                {
                                    { "ID", "dbo.WebResourceSetting.WebResourceSettingID" }, 
                { "Name", "dbo.WebResourceSetting.Name" }, 
                { "Value", "dbo.WebResourceSetting.Value" }, 
                { "WebResourceID", "dbo.WebResourceSetting.WebResourceID" }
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
        
        [PropertyAttribute("Name")]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this.SetValue("Name", value);
                this._Name = value;
            }
        }
        
        [PropertyAttribute("Value")]
        public string Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                this.SetValue("Value", value);
                this._Value = value;
            }
        }
        
        [PropertyAttribute("WebResourceID")]
        public Nullable<int> WebResourceID
        {
            get
            {
                return this._WebResourceID;
            }
            set
            {
                this.SetValue("WebResourceID", value);
                this._WebResourceID = value;
            }
        }
        
        /// <summary>
        /// This is a plain auto-property, so assigning it bypasses SetValue and leaves
        /// WebResourceID as it was.
        /// </summary>
        [PropertyAttribute("Resource", NavigationProperty=true)]
        public Resource Resource { get; set; }

        [PropertyAttribute("AssociatedResource", NavigationPropertyCollection=true)]
        public List<Resource> AssociatedResource
        {
            get
            {
                var results = CastCollection< Resource >(this._Resource);
                if (results != null)
                {
                    // ToList gives a fresh list on every read, so edits to it do not touch
                    // _Resource.
                    return results.ToList();
                }
                return null;
            }
        }
        
        public List<Resource > GetResource(SwisContext ctx)
        {
            // Throws ArgumentNullException for a null ctx first, then for a null or empty Uri,
            // before any query is built.
            if ((ctx == null))
            {
                throw new ArgumentNullException("ctx");
            }
            if ((string.IsNullOrEmpty(this.Uri) == true))
            {
                throw new ArgumentNullException("Uri");
            }
            // Filters through Resource.UserSettings. ToList runs the query immediately, so
            // this.Uri is read at this call.
            var results = ctx.Entity< Resource >().Where(p => (p.UserSettings.Uri == this.Uri)).ToList();
            // Replaces the previous cache with this result, stored as objects for
            // AssociatedResource.
            this._Resource = CastCollection< object >(results);
            return results;
        }
        
		
		
		/// Methods

	    public static ResourceSetting Create(SwisContext db, ResourceSetting entityToCreate)
		{
			// The entity name here duplicates EntityAttribute. Both must be kept identical.
			return SwisEntity.Create<ResourceSetting>(db, "Orion.Web.ResourceSetting", entityToCreate);
		}
		/// <summary>
		/// Create this entity
		/// </summary>
		public ResourceSetting Create(SwisContext db)
		{
			return SwisEntity.Create<ResourceSetting>(db, "Orion.Web.ResourceSetting", this);
		}
		public static ResourceSetting Read(SwisContext db, string Uri)
		{
			// The Uri parameter hides the inherited property, so the caller's value is used.
			return SwisEntity.Read<ResourceSetting>(db, Uri);
		}
		/// <summary>
		/// Read this entity
		/// </summary>
		public ResourceSetting Read(SwisContext db)
		{
			// Uses this instance's Uri, which must already be set.
			return SwisEntity.Read<ResourceSetting>(db, Uri);
		}
		public static void Update(SwisContext db, ResourceSetting entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		/// <summary>
		/// Updates this entity
		/// </summary>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			// The propertySet argument, including the null default, is passed through unchanged.
			SwisEntity.Update(db, this, propertySet);
		}
		public static void Delete(SwisContext db, ResourceSetting entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}
		public static void BulkDelete(SwisContext db, ResourceSetting[] entitiesToDelete)
		{
			// Forwards the whole array in one call to SwisEntity.BulkDelete.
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
