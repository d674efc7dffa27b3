using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    /// <summary>
    /// Entity for the Orion.FavoriteProperties type; all three columns are keys, so one record is
    /// one account, entity name and property triple.
    /// </summary>
    [Entity("Orion.FavoriteProperties")]
    public class FavoriteProperties: Entity, ISwisEntity
    {
        #region Store Properties

        private string _AccountID;
        private string _EntityName;
        private string _Property;

        #endregion

        public FavoriteProperties()
        {
            // Maps each exposed property to its database column; a property left out of this map
            // has no column mapping.
            this.propertyMapping = new Dictionary<string, string>
            {
                {"AccountID", "dbo.FavoriteProperties.AccountID" },
                {"EntityName", "dbo.FavoriteProperties.EntityName" },
                {"Property", "dbo.FavoriteProperties.Property" }
            }; 
        }

        #region Exposed Properties

        /// <summary>
        /// Each setter calls SetValue before storing the field, so the base class sees every
        /// assignment, including one that sets the same value again.
        /// </summary>
        [Property("AccountID", Key=true)]
        public string AccountID { get { return _AccountID; } set { SetValue("AccountID", value); _AccountID = value; } }
        [Property("EntityName", Key=true)]
        public string EntityName { get { return _EntityName; } set { SetValue("EntityName", value); _EntityName = value; } }
        [Property("Property", Key=true)]
        public string Property { get { return _Property; } set { SetValue("Property", value); _Property = value; } }


        #endregion

        #region Create/Read/Update/Delete Routines

        /* 
         * Creates a new record on the Database and this entity
         */
        public static FavoriteProperties Create(SwisContext db, FavoriteProperties entityToCreate)
        {
            // The entity type name passed here has to match the Entity attribute on the class.
            return SwisEntity.Create<FavoriteProperties>(db, "Orion.FavoriteProperties", entityToCreate);
        }
        /* 
         * Creates a new record on the Database using this entity
         */
        public new FavoriteProperties Create(SwisContext db)
        {
            return SwisEntity.Create<FavoriteProperties>(db, "Orion.FavoriteProperties", this);
        }

        /* 
         * Reads data into a new instance of this entity
         */
        public static FavoriteProperties Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<FavoriteProperties>(db, Uri);
        }
        /* 
         * Reads data for the Uri of this entity into a new instance
         */
        public new FavoriteProperties Read(SwisContext db)
        {
            // Reads by this instance's Uri and returns a new instance; this object keeps its own
            // values.
            return SwisEntity.Read<FavoriteProperties>(db, Uri);
        }

        /* 
         * Updates a record in the database using the values in the entity supplied
         */
        public static void Update(SwisContext db, FavoriteProperties entityToUpdate, string[] propertySet = null)
        {
            // When propertySet is null, the choice of which properties are written is left to
            // SwisEntity.Update.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /* 
         * Updates a record in the database using the values in entity
         */
        public new void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /* 
         * Deletes a record in the database that matches the Uri supplied in the supplied entity
         */
        public static void Delete(SwisContext db, FavoriteProperties entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
		
		/*
         * Batch Deletes a group of records in the database using the values in entities
         */
        public static void BulkDelete(SwisContext db, FavoriteProperties[] entitiesToDelete)
        {
            // Passes the whole array in a single BulkDelete call rather than deleting one record
            // at a time.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
		
        /* 
         * Deletes a record in the database that matches the Uri supplied in entity
         */
        public new void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }

        #endregion
    }
}
