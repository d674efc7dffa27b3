/*
 * Represents a System.EntityTypeStatistics record that pairs an entity name, flagged as the key,
 * with a nullable total row count. The setters pass each new value to SetValue before updating the
 * backing field. The CRUD helpers forward to SwisEntity, with System.EntityTypeStatistics as the
 * entity name for creation.
 */
namespace ValteMex.InformationService.Linq.Plugins.Core.System
{    
	[EntityAttribute("System.EntityTypeStatistics")]
    public class EntityTypeStatistics : Entity, ISwisEntity
    {
		private string _EntityName;
		/// <summary>
		/// Nullable, so an unset count reads as null rather than 0.
		/// </summary>
		private long? _TotalRowCount;

		public EntityTypeStatistics()
		{
            // Maps EntityName and TotalRowCount to their System.EntityTypeStatistics-qualified
            // names. The inherited Entity properties are absent because this dictionary replaces
            // the empty one that the Entity constructor assigned first.
            propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
				{"EntityName", "System.EntityTypeStatistics.EntityName"},
				{"TotalRowCount", "System.EntityTypeStatistics.TotalRowCount"},
            };
		}

        /// <summary>
        ///  Gets or sets the Entity name.
        ///  <para />
        ///  Represents unique identifier of the entity within the system
		/// </summary>
		[PropertyAttribute("EntityName", Key=true)]
		public string EntityName 
		{ 
			get
			{
				return _EntityName;
			}
			set 
			{ 
                SetValue("EntityName", value);
				_EntityName = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Total row count.
        ///  <para />
        ///  Total row count of entity instances in database or on federated provider
		/// </summary>
		[PropertyAttribute("TotalRowCount")]
		public long? TotalRowCount 
		{ 
			get
			{
				return _TotalRowCount;
			}
			set 
			{ 
                SetValue("TotalRowCount", value);
				_TotalRowCount = value; 
			} 
		}

        #region Static CRUD methods

        public static EntityTypeStatistics Create(SwisContext db, EntityTypeStatistics entityToCreate)
        {
			return SwisEntity.Create<EntityTypeStatistics>(db, "System.EntityTypeStatistics", entityToCreate);
        }

        public EntityTypeStatistics Create(SwisContext db)
        {
			return SwisEntity.Create<EntityTypeStatistics>(db, "System.EntityTypeStatistics", this);
        }

        public static EntityTypeStatistics Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<EntityTypeStatistics>(db, Uri);
        }

        /// <summary>
        /// Reads by the inherited Uri rather than by the EntityName key, using whatever Uri holds;
        /// the static form takes the URI as an argument instead.
        /// </summary>
        public EntityTypeStatistics Read(SwisContext db)
        {
            return SwisEntity.Read<EntityTypeStatistics>(db, Uri);
        }

        public static void Update(SwisContext db, EntityTypeStatistics entityToUpdate, string[] propertySet = null)
        {
			SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// propertySet defaults to null and is passed on to SwisEntity.Update unchanged.
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
			SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, EntityTypeStatistics entityToDelete)
        {
           SwisEntity.Delete(db, entityToDelete);
        }


		public static void BulkDelete(SwisContext db, EntityTypeStatistics[] entitiesToDelete)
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
