namespace ValteMex.InformationService.Linq.Plugins.Core.Metadata
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using ValteMex.InformationService.Linq;

    /// <summary>
    /// Maps a function name known to the service. Name is its only mapped property and is marked as
    /// the key.
    /// </summary>
    [EntityAttribute("Metadata.Functions")]
    public class Functions: ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public Functions()
        {
            // Only Name is mapped, so SetValue and the mapping cover this single property.
            this.propertyMapping = new Dictionary<string, string>() {{ "Name", "Metadata.Functions.Name" }};
        }

        private string _Name;

        /// <summary>
        /// Key = true marks Name as this type's key, so renaming a record changes its identity
        /// instead of an ordinary field.
        /// </summary>
        [PropertyAttribute("Name", Key = true)]
        public string Name
        {
            set
            {
                // The base SetValue runs first. If it throws, the backing field keeps its old
                // value.
                base.SetValue("Name", value);
                this._Name = value;
            }
            get
            {
                return this._Name;
            }
        }

        /// <summary>
        /// Creates an Entity that represents the Functions
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <param name="entityToCreate">Any or all properties to create on the Functions</param>
        /// <returns>New instance of an Functions</returns>
        public static Functions Create(SwisContext db, Functions entityToCreate)
        {
            // The type string must match the EntityAttribute value on this class.
            return SwisEntity.Create<Functions>(db, "Metadata.Functions", entityToCreate);
        }

        /// <summary>
        /// Creates an Entity that represents the Functions
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <returns>New instance of an Functions</returns>
        public Functions Create(SwisContext db)
        {
            // Sends this instance, with whatever properties have been set on it, as the record to
            // create.
            return SwisEntity.Create<Functions>(db, "Metadata.Functions", this);
        }
        
        /// <summary>
        /// Reads a specific entity instance
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <returns>Instance of this entity</returns>
        public static Functions Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Functions>(db, Uri);
        }

        /// <summary>
        /// Reads a specific entity instance
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <returns>Instance of this entity</returns>
        public Functions Read(SwisContext db)
        {
            // Reads by this instance's Uri. There is no guard here for a null or empty Uri.
            return SwisEntity.Read<Functions>(db, this.Uri);
        }

        /// <summary>
        /// Update an entity. Only the PropertySet will be updated.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public static void Update(SwisContext db, Functions entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet, the default, is passed through unchanged.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// Update an entity. Only the PropertySet will be updated.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Deletes an entity.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public static void Delete(SwisContext db, Functions entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Bulk deletes an array of entities.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public static void BulkDelete(SwisContext db, Functions[] entitiesToDelete)
        {
            // The whole array goes to SwisEntity.BulkDelete in one call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Deletes an entity.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
