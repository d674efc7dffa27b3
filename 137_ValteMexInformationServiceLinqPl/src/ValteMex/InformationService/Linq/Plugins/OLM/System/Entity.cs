using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.System
{
    /// <summary>
    /// SwisEntityMapper<Entity> Map
    /// </summary>
    [EntityAttribute("System.Entity")]
    public class Entity : SwisEntity, ISwisEntity
    {
        /// <summary>
        /// SwisEntityMapper<Entity> Map.ctor
        /// </summary>
        public Entity() 
        {
            // Empty at this level. Each subclass constructor runs after this one and assigns its
            // own mapping, replacing this dictionary.
            propertyMapping = new Dictionary<string, string> {
            };
        }

        #region properies
        /// <summary>
        /// Description and the properties that follow are inherited by every entity type in this
        /// namespace.
        /// </summary>
        private string _Description;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Description Field Description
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

        private string _DisplayName;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.DisplayName Field DisplayName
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

        private int? _InstanceSiteId;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.InstanceSiteId Field InstanceSiteId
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

        private string _InstanceType;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.InstanceType Field InstanceType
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
        /// Uri is the value that the instance Read methods and GetOrionSite use to locate the
        /// record.
        /// </summary>
        private string _Uri;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Uri Field Uri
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
                // The Uri setter reports through SetValue like the data fields, so assigning it is
                // recorded as a change too.
                SetValue("Uri", value);
                _Uri = value;
            }
        }

        /// <summary>
        /// This field caches the sites loaded by GetOrionSite, stored as plain objects. It stays
        /// null until that method has run.
        /// </summary>
        private List<object> _OrionSite;
        /// <summary>
        /// Navigation Property ValteMex.InformationService.Linq.Plugins.OLM.Entity.OrionSite Field _OrionSite
        /// </summary>
        [PropertyAttribute("OrionSite", NavigationProperty = true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Sites OrionSite
        {
            // OrionSite is an auto-property with its own storage. It is not filled from the cached
            // field.
            get;set;
        }

        /// <summary>
        /// Navigation Property ValteMex.InformationService.Linq.Plugins.OLM.Entity.AssociatedOrionSite Field _OrionSite
        /// </summary>
        [PropertyAttribute("AssociatedOrionSite", NavigationPropertyCollection = true)]
        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Sites> AssociatedOrionSite
        {
            get
            {
                // Converts the cached objects back to Sites.
                var collection = CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Sites>(_OrionSite);
                // Returns a new list each time, so changes a caller makes to it do not reach the
                // cache. A null cast result is passed through as null rather than an empty list.
                return collection == null ? null : new List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Sites>(collection);
            }
        }

        /// <summary>
        /// Queries the sites linked to this entity, caches them for AssociatedOrionSite, and
        /// returns them.
        /// </summary>
        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Sites> GetOrionSite(SwisContext ctx)
        {
            // A null context is rejected before any query is built.
            if(ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            // An empty Uri is rejected as well as null, since a site could not be matched to it.
            if(string.IsNullOrEmpty(Uri))
            {
                throw new ArgumentNullException("Uri");
            }
               			// Selects sites whose Entity.Uri equals this Uri. Wrapping the query in a
               			// List runs it immediately, so the result is fixed at this call.
               			var collection = new List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Sites>(ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Sites>().Where(p => p.Entity.Uri == Uri));
			// The cache is overwritten on every call, including with an empty result.
			_OrionSite = CastCollection<object>(collection);
			return collection;
            }

        #endregion

        #region methods

        /// <summary>
        /// SwisEntity.Create<Entity> ondemand method
        /// Create a new Entity and return a reference to the created entity
        /// </summary>
        public static Entity Create(SwisContext db, Entity entityToCreate)
        {
            // The type name must match the EntityAttribute "System.Entity".
            return SwisEntity.Create<Entity>(db, "System.Entity", entityToCreate);
        }

        /// <summary>
        /// SwisEntity.Create<Entity> method
        /// Create a new Entity and return a reference to the created entity
        /// </summary>
        public Entity Create(SwisContext db)
        {
            // Creates the record from this instance's own values.
            return SwisEntity.Create<Entity>(db, "System.Entity", this);
        }
        /// <summary>
        /// SwisEntity.Read<Entity> ondemand method
        /// Reads a Entity and returns it as a SwisEntityMapper.System.Entity mapped object.
        /// </summary>
        public static Entity Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Entity>(db, Uri);
        }

        /// <summary>
        /// SwisEntity.Read<Entity> method
        /// Reads a Entity and returns it as a SwisEntityMapper.System.Entity mapped object.
        /// </summary>
        public Entity Read(SwisContext db)
        {
            // Reads by this instance's Uri and returns the result, without updating this object.
            return SwisEntity.Read<Entity>(db, Uri);
        }
        /// <summary>
        /// SwisEntity.Update<Entity> ondemand method
        /// Updates a Entity with values from a given object
        /// </summary>
        public static void Update(SwisContext db, Entity entityToUpdate, string[] propertySet = null)
        {
            // propertySet may be null, which is the default.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// SwisEntity.Update<Entity> method
        /// Updates a Entity with values from a given object
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// SwisEntity.Delete<Entity> ondemand method
        /// Deletes a Entity with values from a given object
        /// </summary>
        public static void Delete(SwisContext db, Entity entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// SwisEntity.BulkDelete<Entity> ondemand method
        /// Deletes multiple Entity with values from a given object
        /// </summary>
        public static void BulkDelete(SwisContext db, Entity[] entitiesToDelete)
        {
            // The array is passed in one call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// SwisEntity.Delete<Entity> method
        /// Deletes a Entity with values from a given object
        /// </summary>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
        #endregion methods
    }
}
