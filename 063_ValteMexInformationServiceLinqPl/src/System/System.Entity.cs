/*
 * Serves as the common base for most entity types in this namespace and holds the shared
 * descriptive fields: description, display name, site ID, instance type and URI. Each of these
 * fields passes its assignments to SetValue. GetOrionSite queries the context for sites whose
 * Entity.Uri matches this instance's Uri, caches the result in _OrionSite and returns it, and
 * AssociatedOrionSite casts that cache back to typed Sites. Because _OrionSite is assigned only in
 * GetOrionSite, AssociatedOrionSite reflects a site list only after that call. The instance Read
 * overloads of its subclasses use the Uri kept here.
 */
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.System
{    
	[EntityAttribute("System.Entity")]
    public class Entity : SwisEntity, ISwisEntity
    {
		private string _Description;
		private string _DisplayName;
		private int? _InstanceSiteId;
		private string _InstanceType;
		private string _Uri;

		public Entity()
		{
            propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
            };
		}

        /// <summary>
        ///  Gets or sets the Entity description.
        ///  <para />
        ///  Provides user editable description of the entity
		/// </summary>
		[PropertyAttribute("Description")]
		public string Description 
		{ 
			get
			{
				return _Description;
			}
			set 
			{ 
                SetValue("Description", value);
				_Description = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Display name.
        ///  <para />
        ///  Display name of the entity
		/// </summary>
		[PropertyAttribute("DisplayName")]
		public string DisplayName 
		{ 
			get
			{
				return _DisplayName;
			}
			set 
			{ 
                SetValue("DisplayName", value);
				_DisplayName = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Entity instance site ID.
        ///  <para />
        ///  Specifies node ID where instance of entity is located
		/// </summary>
		[PropertyAttribute("InstanceSiteId")]
		public int? InstanceSiteId 
		{ 
			get
			{
				return _InstanceSiteId;
			}
			set 
			{ 
                SetValue("InstanceSiteId", value);
				_InstanceSiteId = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Entity instance type.
        ///  <para />
        ///  Instance type name for advanced vendor type description
		/// </summary>
		[PropertyAttribute("InstanceType")]
		public string InstanceType 
		{ 
			get
			{
				return _InstanceType;
			}
			set 
			{ 
                SetValue("InstanceType", value);
				_InstanceType = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Entity URI.
        ///  <para />
        ///  Represents unique identifier of the entity within the system
		/// </summary>
		[PropertyAttribute("Uri")]
		public string Uri 
		{ 
			get
			{
				return _Uri;
			}
			set 
			{ 
                SetValue("Uri", value);
				_Uri = value; 
			} 
		}

		/// <summary>
		/// Holds the last site list fetched by GetOrionSite as untyped objects. It stays null until
		/// that method runs and has no tie to the OrionSite auto-property.
		/// </summary>
		private global::System.Collections.Generic.List<object> _OrionSite;

		[PropertyAttribute("OrionSite", NavigationProperty=true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Sites OrionSite { get; set; }

		[PropertyAttribute("AssociatedOrionSite", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Sites> AssociatedOrionSite
		{ 
			get
            {
				// Casts the cached objects back to Sites. The cache is filled only by
				// GetOrionSite, so that method has to run first for this to return that list.
				var _CastCollection = CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Sites>(_OrionSite);
				if (_CastCollection != null)
                {
					return _CastCollection.ToList();
                }

				return null;
            } 
		}

        /// <summary>
        /// Each call queries again and overwrites the cache, so AssociatedOrionSite reflects the
        /// most recent call.
        /// </summary>
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Sites> GetOrionSite(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new global::System.ArgumentNullException("ctx");
            }

			// Uri is the filter value for the query below, so a null or empty Uri is rejected up
			// front; ArgumentNullException is thrown even for the empty string.
			if (string.IsNullOrEmpty(Uri))
			{
                throw new global::System.ArgumentNullException("Uri");
            }

			// ToList runs the query at once, so the cache and the return value hold the results of
			// this call rather than a deferred query.
			var _Collection = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Sites>().Where(p => p.Entity.Uri == Uri).ToList();
			_OrionSite = CastCollection<object>(_Collection);
           
		   return _Collection;
        }


        #region Static CRUD methods

        /// <summary>
        /// The Create overloads pass System.Entity as the entity name, while Read, Update and
        /// Delete work from the object or the URI alone.
        /// </summary>
        public static Entity Create(SwisContext db, Entity entityToCreate)
        {
			return SwisEntity.Create<Entity>(db, "System.Entity", entityToCreate);
        }

        public Entity Create(SwisContext db)
        {
			return SwisEntity.Create<Entity>(db, "System.Entity", this);
        }

        public static Entity Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Entity>(db, Uri);
        }

        public Entity Read(SwisContext db)
        {
            return SwisEntity.Read<Entity>(db, Uri);
        }

        public static void Update(SwisContext db, Entity entityToUpdate, string[] propertySet = null)
        {
			SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
			SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, Entity entityToDelete)
        {
           SwisEntity.Delete(db, entityToDelete);
        }


		public static void BulkDelete(SwisContext db, Entity[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
		
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }

        #endregion        
    }

}
