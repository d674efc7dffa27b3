using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion.Dashboards
{
    /// <summary>
    /// Abstract entity name shared by dashboards and widgets; Instances and Widgets derive from it
    /// and supply their own column mappings, so this class maps no properties itself.
    /// </summary>
    [EntityAttribute("Orion.Dashboards.Entity")]
    public class Entity : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        private bool? _IsSystem;
        private DateTime? _LastUpdate;
        private string _Owner;
        private bool? _Private;
        private string _UniqueKey;

        public Entity()
        {
            // Left empty because this type has no table of its own; subclasses replace the
            // dictionary in their constructors rather than adding to this one.
            propertyMapping = new Dictionary<string, string>();

        }
        
        [PropertyAttribute("IsSystem")]
        public bool? IsSystem 
        { 
			get 
			{ 
					return _IsSystem;
			}
			set 
			{ 
				// SetValue runs before the field is assigned, so whatever the base class records
				// for an update sees the new value even though the getter still returns the old
				// one during the call.
				SetValue("IsSystem", value);
				_IsSystem = value;
			}
		}
        
        [PropertyAttribute("LastUpdate")]
        public DateTime? LastUpdate 
        { 
			get 
			{ 
					return _LastUpdate;
			}
			set 
			{ 
				SetValue("LastUpdate", value);
				_LastUpdate = value;
			}
		}
        
        [PropertyAttribute("Owner")]
        public string Owner 
        { 
			get 
			{ 
					return _Owner;
			}
			set 
			{ 
				SetValue("Owner", value);
				_Owner = value;
			}
		}
        
        [PropertyAttribute("Private")]
        public bool? Private 
        { 
			get 
			{ 
					return _Private;
			}
			set 
			{ 
				SetValue("Private", value);
				_Private = value;
			}
		}
        
        [PropertyAttribute("UniqueKey")]
        public string UniqueKey 
        { 
			get 
			{ 
					return _UniqueKey;
			}
			set 
			{ 
				SetValue("UniqueKey", value);
				_UniqueKey = value;
			}
		}


       /// <summary>
        /// Used to Create an object of type Entity 
        /// </summary>
        public static Entity Create (SwisContext db, Entity entityToCreate) 
        {
            // The entity name string passed here must match the EntityAttribute value, or the
            // create goes to a different entity type.
            return SwisEntity.Create<Entity>(db, "Orion.Dashboards.Entity", entityToCreate);
        }

         /// <summary>
        /// Used to Create an object of type Entity 
        /// </summary>
        public Entity Create (SwisContext db)
        {
            return SwisEntity.Create<Entity>(db, "Orion.Dashboards.Entity", this);
        }

        /// <summary>
        /// Used to Read an object of type Entity 
        /// </summary>
        public static Entity Read (SwisContext db, string Uri)
        {
            // The parameter named Uri shadows the instance property, so this static overload reads
            // the given Uri, not this object's.
            return SwisEntity.Read<Entity>(db, Uri);
        }

         /// <summary>
        /// Used to Read an object of type Entity 
		/// </summary>
        public Entity Read (SwisContext db)
        {
            // Uses this object's Uri; a null or empty Uri is passed on as is, unlike the
            // navigation getters that reject it.
            return SwisEntity.Read<Entity>(db, Uri);
        }

        /// <summary>
        /// Used to Update an object of type Entity 
		/// </summary>
        public static void Update (SwisContext db, Entity entityToUpdate, string[] propertySet=null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /// <summary>
        /// Used to Update an object of type Entity 
        /// </summary>
        public void Update (SwisContext db, string[] propertySet = null) 
        {
            // A null propertySet is forwarded unchanged; which properties are then written is
            // decided by SwisEntity.Update.
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Used to Delete an object of type Entity 
        /// </summary>
        public static void Delete (SwisContext db, Entity entityToDelete) 
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Used to Delete an array of type Entity 
        /// </summary>
        public static void BulkDelete(SwisContext db, Entity[] entitiesToDelete)
        {
            SwisContext db1 = db;
            // Array covariance lets the typed array be passed as object[]; no copy is made, so the
            // elements are the caller's own instances.
            object[] objectArray = entitiesToDelete;
            SwisEntity.BulkDelete(db1, objectArray);
        }

        /// <summary>
        /// Used to Delete an object of type Entity 
        /// </summary>
        public void Delete (SwisContext db) 
        {
            SwisEntity.Delete(db, this);
        }
    }
}
