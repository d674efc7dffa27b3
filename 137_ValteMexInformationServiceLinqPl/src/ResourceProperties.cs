/*
 * Models one named property value attached to a resource, with a string name, a string value and a
 * nullable resource id mapped to columns of the dbo ResourceProperties table. Two properties,
 * PropertyName and ResourceID, are marked Key, so together they identify a record. Each setter
 * calls SetValue before caching the value, and each getter returns the cache. The create, read,
 * update and delete members forward to SwisEntity.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using ValteMex.InformationService.Linq.Plugins.OLM.System;



namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.ResourceProperties")]
    public class ResourceProperties : Entity, ISwisEntity
    {
        public ResourceProperties()
        {
            // The keys must match the PropertyAttribute and SetValue names used below, and the
            // values are dbo table and column paths.
            this.propertyMapping = new Dictionary<string, string>()
            {
                { "PropertyName", "dbo.ResourceProperties.PropertyName" },
                { "PropertyValue", "dbo.ResourceProperties.PropertyValue" },
                { "ResourceID", "dbo.ResourceProperties.ResourceID" },
            };
        }

        string _PropertyName;
        /// <summary>
        /// PropertyName is one of two Key properties here, alongside ResourceID. A single property
        /// name can therefore occur for several resources, for example one record each for
        /// ResourceID 1 and 2.
        /// </summary>
        [PropertyAttribute("PropertyName", Key = true)]
        public string PropertyName
        {
            get
            {
                return _PropertyName;
            }
            set 
            {
                // SetValue runs before the field write, so the base class sees the value first.
                // The same order is used in every setter of this class.
                this.SetValue("PropertyName", value);
                _PropertyName = value;
            }
        }
        
        string _PropertyValue;
        /// <summary>
        /// PropertyValue is stored as text whatever it represents, and this class does no parsing
        /// or conversion of it.
        /// </summary>
        [PropertyAttribute("PropertyValue")]
        public string PropertyValue
        {
            get
            {
                return _PropertyValue;
            }
            set 
            {
                this.SetValue("PropertyValue", value);
                _PropertyValue = value;
            }
        }
        
        int? _ResourceID;
        /// <summary>
        /// The second Key property. Because it is nullable, a new instance has no ResourceID until
        /// one is set.
        /// </summary>
        [PropertyAttribute("ResourceID", Key = true)]
        public int? ResourceID
        {
            get
            {
                return _ResourceID;
            }
            set 
            {
                this.SetValue("ResourceID", value);
                _ResourceID = value;
            }
        }

        public static ResourceProperties Create(SwisContext db, ResourceProperties entityToCreate)
        {
        	// The entity name string must match the EntityAttribute name on the class.
        	return SwisEntity.Create<ResourceProperties>(db, "Orion.ResourceProperties", entityToCreate);
        }

        public ResourceProperties Create(SwisContext db)
        {
        	return SwisEntity.Create<ResourceProperties>(db, "Orion.ResourceProperties", this);
        }

        public static ResourceProperties Read(SwisContext db, string Uri)
        {
		    return SwisEntity.Read<ResourceProperties>(db, Uri);
        }
        
        public ResourceProperties Read(SwisContext db)
        {
		    // Relies on the Uri this instance already holds.
		    return SwisEntity.Read<ResourceProperties>(db, this.Uri);
        }


        public static void Update(SwisContext db, ResourceProperties entityToUpdate, string[] propertySet = null)
        {
        	// When left at its default, the null propertySet is passed on as null.
        	SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
        	SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, ResourceProperties entityToDelete)
        {
        	SwisEntity.Delete(db, entityToDelete);
        }

		public static void BulkDelete(SwisContext db, ResourceProperties[] entitiesToDelete)
		{
			// The whole array is forwarded in one BulkDelete call.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

        public void Delete(SwisContext db)
        {
        	SwisEntity.Delete(db, this);
        }
    }
}
