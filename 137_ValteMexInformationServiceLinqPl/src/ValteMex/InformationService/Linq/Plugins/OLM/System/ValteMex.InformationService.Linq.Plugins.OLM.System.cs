namespace ValteMex.InformationService.Linq.Plugins.OLM.System
{
	using global::System;
	using global::System.Collections.Generic;

    /// <summary>
    /// This entity is an empty entity with no properties.
    /// </summary>
    [EntityAttribute("System.NullEntity")]
    public class NullEntity : Entity, ISwisEntity
    {
        public NullEntity()
        {
            // The empty mapping matches this entity having no properties.
            this.propertyMapping = new Dictionary<string, string>();
        }

        /// <summary>
        /// Statically creates a new NullEntity Entity.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="entityToCreate">A NullEntity containing the properties of the new NullEntity.</param>
        /// <returns>The new NullEntity.</returns>
        public static NullEntity Create(SwisContext db, NullEntity entityToCreate)
        {
            // The name passed here must equal the EntityAttribute value on this class. Create
            // returns whatever Create<T> produces, and entityToCreate is never modified here.
            return Create<NullEntity>(db, "System.NullEntity", entityToCreate);
        }

        /// <summary>
        /// Creates a new NullEntity Entity.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <returns>The new NullEntity.</returns>
        public NullEntity Create(SwisContext db)
        {
            // This passes the current instance as the template. The created entity comes back as a
            // separate return value.
            return Create<NullEntity>(db, "System.NullEntity", this);
        }

        /// <summary>
        /// Statically reads a NullEntity using its Uri.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="Uri">The Uri of the NullEntity to read.</param>
        /// <returns>The NullEntity.</returns>
        public static NullEntity Read(SwisContext db, string Uri)
        {
            // Read takes only the Uri, so unlike Create it needs no entity name string.
            return Read<NullEntity>(db, Uri);
        }

        /// <summary>
        /// Reads this NullEntity from the SWIS database.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <returns>The new NullEntity.</returns>
        public NullEntity Read(SwisContext db)
        {
            // The result of Read is returned and never copied into this instance. Callers must use
            // the returned object to see fresh values.
            return Read<NullEntity>(db, this.Uri);
        }

        /// <summary>
        /// Statically updates a NullEntity.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="entityToUpdate">The NullEntity's new value. 
        ///                              The NullEntity's Uri property must point to the entity to update.</param>
        /// <param name="propertySet">The properties to update on the entity.  If this is null, all properties will be updated.</param>
        public static void Update(SwisContext db, NullEntity entityToUpdate, string[] propertySet = null)
        {
            // This call is qualified with SwisEntity on purpose. Inside this class an unqualified
            // Update(db, entity, propertySet) would resolve to this same static method and recurse
            // without end.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// Updates this NullEntity in the SWIS database.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="propertySet">The properties to update on the entity.  If this is null, all properties will be updated.</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // With three arguments, this call can only resolve to the static overload above, so it
            // does not call itself. A null propertySet is passed through unchanged.
            Update(db, this, propertySet);
        }

        /// <summary>
        /// Statically deletes a NullEntity from the SWIS database.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="entityToDelete">The NullEntity to delete.  
        ///                              The NullEntity's Uri property must point to the entity to delete.</param>
        public static void Delete(SwisContext db, NullEntity entityToDelete)
        {
            // Qualified with SwisEntity for the same reason as Update. An unqualified Delete(db,
            // entity) would bind back to this method.
            SwisEntity.Delete(db, entityToDelete);
        }

		/// <summary>
		/// Statically deletes multiple NullEntity's from the SWIS database.
		/// </summary>
		/// <param name="db">The SWIS context.</param>
		/// <param name="entitiesToDelete">The NullEntity's to delete.  
		///                                The NullEntity's Uri property must point to the entity to delete.</param>
		public static void BulkDelete(SwisContext db, NullEntity[] entitiesToDelete)
		{
			// The array is passed through as given. Empty, null or duplicate entries are left to
			// SwisEntity.BulkDelete.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		/// <summary>
		/// Deletes this NullEntity from the SWIS database.
		/// </summary>
		/// <param name="db">The SWIS context.</param>
		public void Delete(SwisContext db)
		{
			// Two arguments with this as the second bind to the static Delete overload, which
			// forwards to SwisEntity.Delete.
			Delete(db, this);
		}
    }


    /// <summary>
    /// This entity contains statistics about the hit rate on SWIS's query plan cache.
    /// </summary>
    [EntityAttribute("System.QueryPlanCache")]
    public class QueryPlanCache : Entity, ISwisEntity
    {
        private Nullable<long> _HitCount;
        private string _Query;
        private string _UserName;

        public QueryPlanCache()
        {
            this.propertyMapping = new Dictionary<string, string>();
            // Each key here must match the name in the Property attribute on the matching
            // property. Each value is that property's fully qualified name on the service. The
            // three entries cover every property the class declares.
            this.propertyMapping.Add("HitCount", "System.QueryPlanCache.HitCount");
            this.propertyMapping.Add("Query", "System.QueryPlanCache.Query");
            this.propertyMapping.Add("UserName", "System.QueryPlanCache.UserName");
        }

        /// <summary>
        /// The HitCount property of the QueryPlanCache.
        /// </summary>
        [Property("HitCount")]
        public Nullable<long> HitCount
        { 
            get 
            {
                return this._HitCount;
            }
            set
            {
                // SetValue runs before the field is assigned. If SetValue throws, the getter still
                // returns the old value, so the field never gets ahead of what SetValue accepted.
                // Keep this order in every setter below.
                SetValue("HitCount", value);
                this._HitCount = value;
            }
        }

        /// <summary>
        /// The Query property of the QueryPlanCache.
        /// </summary>
        [Property("Query")]
        public string Query
        { 
            get 
            {
                return this._Query;
            }
            set
            {
                SetValue("Query", value);
                this._Query = value;
            }
        }

        /// <summary>
        /// The UserName property of the QueryPlanCache.
        /// </summary>
        [Property("UserName")]
        public string UserName
        { 
            get 
            {
                return this._UserName;
            }
            set
            {
                SetValue("UserName", value);
                this._UserName = value;
            }
        }

        /// <summary>
        /// Use this overload when the caller needs the verb's result converted to T. The overload
        /// below runs the same verb and throws the result away.
        /// </summary>
        public static T Clear<T>(SwisContext db, params object[] parameters)
        {
            // The string arguments "System.QueryPlanCache" and "Clear" name the entity type and
            // verb on the service. The entity name must stay in step with the EntityAttribute on
            // this class. With no extra arguments, parameters is an empty array rather than null,
            // so a caller passes null only by writing it out.
            return Invoke<T>(db, "System.QueryPlanCache", "Clear", parameters);
        }

        public static void Clear(SwisContext db, params object[] parameters)
        {
            // Requesting object keeps the result unconverted, and it is dropped. This overload
            // exists so callers that only want the cache cleared need not name a type.
            Invoke<object>(db, "System.QueryPlanCache", "Clear", parameters);
        }


        /// <summary>
        /// Statically creates a new QueryPlanCache Entity.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="entityToCreate">A QueryPlanCache containing the properties of the new QueryPlanCache.</param>
        /// <returns>The new QueryPlanCache.</returns>
        public static QueryPlanCache Create(SwisContext db, QueryPlanCache entityToCreate)
        {
            // The entity name must match the EntityAttribute value, and it must match the name
            // used by Clear above.
            return Create<QueryPlanCache>(db, "System.QueryPlanCache", entityToCreate);
        }

        /// <summary>
        /// Creates a new QueryPlanCache Entity.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <returns>The new QueryPlanCache.</returns>
        public QueryPlanCache Create(SwisContext db)
        {
            return Create<QueryPlanCache>(db, "System.QueryPlanCache", this);
        }

        /// <summary>
        /// Statically reads a QueryPlanCache using its Uri.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="Uri">The Uri of the QueryPlanCache to read.</param>
        /// <returns>The QueryPlanCache.</returns>
        public static QueryPlanCache Read(SwisContext db, string Uri)
        {
            return Read<QueryPlanCache>(db, Uri);
        }

        /// <summary>
        /// Reads this QueryPlanCache from the SWIS database.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <returns>The new QueryPlanCache.</returns>
        public QueryPlanCache Read(SwisContext db)
        {
            // The returned object is separate from this one, and this instance keeps its current
            // field values.
            return Read<QueryPlanCache>(db, this.Uri);
        }

        /// <summary>
        /// Statically updates a QueryPlanCache.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="entityToUpdate">The QueryPlanCache's new value. 
        ///                              The QueryPlanCache's Uri property must point to the entity to update.</param>
        /// <param name="propertySet">The properties to update on the entity.  If this is null, all properties will be updated.</param>
        public static void Update(SwisContext db, QueryPlanCache entityToUpdate, string[] propertySet = null)
        {
            // Qualified with SwisEntity to avoid resolving back to this method.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// Updates this QueryPlanCache in the SWIS database.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="propertySet">The properties to update on the entity.  If this is null, all properties will be updated.</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // This resolves to the static overload, which forwards the call.
            Update(db, this, propertySet);
        }

        /// <summary>
        /// Statically deletes a QueryPlanCache from the SWIS database.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="entityToDelete">The QueryPlanCache to delete.  
        ///                              The QueryPlanCache's Uri property must point to the entity to delete.</param>
        public static void Delete(SwisContext db, QueryPlanCache entityToDelete)
        {
            // Qualified with SwisEntity to avoid self recursion.
            SwisEntity.Delete(db, entityToDelete);
        }

		/// <summary>
		/// Statically deletes multiple QueryPlanCache's from the SWIS database.
		/// </summary>
		/// <param name="db">The SWIS context.</param>
		/// <param name="entitiesToDelete">The QueryPlanCache's to delete.  
		///                                The QueryPlanCache's Uri property must point to the entity to delete.</param>
		public static void BulkDelete(SwisContext db, QueryPlanCache[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		/// <summary>
		/// Deletes this QueryPlanCache from the SWIS database.
		/// </summary>
		/// <param name="db">The SWIS context.</param>
		public void Delete(SwisContext db)
		{
			// This binds to the static Delete overload above.
			Delete(db, this);
		}
    }


    [EntityAttribute("System.StatisticsEntity")]
    public class StatisticsEntity : ExtensionEntity, ISwisEntity
    {
        /// <summary>
        /// This field is a nullable DateTime, not a TimeSpan, although the property's summary
        /// speaks of an amount of time. Any value assigned must fit that type.
        /// </summary>
        private Nullable<DateTime> _ObservationFrequency;
        private Nullable<DateTime> _ObservationTimestamp;
        private Nullable<double> _Weight;

        public StatisticsEntity()
        {
            // Unlike QueryPlanCache and SystemIdentifier, this constructor adds no entries for its
            // own properties, so the mapping starts empty.
            this.propertyMapping = new Dictionary<string, string>();
        }

        /// <summary>
        /// The amount of time between observation times.
        /// </summary>
        [Property("ObservationFrequency")]
        public Nullable<DateTime> ObservationFrequency
        { 
            get 
            {
                return this._ObservationFrequency;
            }
            set
            {
                SetValue("ObservationFrequency", value);
                this._ObservationFrequency = value;
            }
        }

        /// <summary>
        /// The timestamp of the observation, in UTC.
        /// </summary>
        [Property("ObservationTimestamp", Key = true)]
        public Nullable<DateTime> ObservationTimestamp
        { 
            get 
            {
                return this._ObservationTimestamp;
            }
            set
            {
                // Because this property is the key, changing it after a Read changes which record
                // the entity identifies to the service.
                SetValue("ObservationTimestamp", value);
                this._ObservationTimestamp = value;
            }
        }

        /// <summary>
        /// The weight given to the observation, as a ratio of the sum of all observations' weights.
        /// </summary>
        [Property("Weight")]
        public Nullable<double> Weight
        { 
            get 
            {
                return this._Weight;
            }
            set
            {
                // SetValue runs first. Nothing in this class checks that Weight lies between zero
                // and one.
                SetValue("Weight", value);
                this._Weight = value;
            }
        }


        /// <summary>
        /// Statically creates a new StatisticsEntity Entity.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="entityToCreate">A StatisticsEntity containing the properties of the new StatisticsEntity.</param>
        /// <returns>The new StatisticsEntity.</returns>
        public static StatisticsEntity Create(SwisContext db, StatisticsEntity entityToCreate)
        {
            // The entity name must match the EntityAttribute value on StatisticsEntity.
            return Create<StatisticsEntity>(db, "System.StatisticsEntity", entityToCreate);
        }

        /// <summary>
        /// Creates a new StatisticsEntity Entity.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <returns>The new StatisticsEntity.</returns>
        public StatisticsEntity Create(SwisContext db)
        {
            // This passes this instance, including whatever values its setters recorded.
            return Create<StatisticsEntity>(db, "System.StatisticsEntity", this);
        }

        /// <summary>
        /// Statically reads a StatisticsEntity using its Uri.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="Uri">The Uri of the StatisticsEntity to read.</param>
        /// <returns>The StatisticsEntity.</returns>
        public static StatisticsEntity Read(SwisContext db, string Uri)
        {
            return Read<StatisticsEntity>(db, Uri);
        }

        /// <summary>
        /// Reads this StatisticsEntity from the SWIS database.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <returns>The new StatisticsEntity.</returns>
        public StatisticsEntity Read(SwisContext db)
        {
            // The fresh copy is returned and this instance is not updated.
            return Read<StatisticsEntity>(db, this.Uri);
        }

        /// <summary>
        /// Statically updates a StatisticsEntity.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="entityToUpdate">The StatisticsEntity's new value. 
        ///                              The StatisticsEntity's Uri property must point to the entity to update.</param>
        /// <param name="propertySet">The properties to update on the entity.  If this is null, all properties will be updated.</param>
        public static void Update(SwisContext db, StatisticsEntity entityToUpdate, string[] propertySet = null)
        {
            // Qualified with SwisEntity to avoid resolving back to this method.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// Updates this StatisticsEntity in the SWIS database.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="propertySet">The properties to update on the entity.  If this is null, all properties will be updated.</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            Update(db, this, propertySet);
        }

        /// <summary>
        /// Statically deletes a StatisticsEntity from the SWIS database.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="entityToDelete">The StatisticsEntity to delete.  
        ///                              The StatisticsEntity's Uri property must point to the entity to delete.</param>
        public static void Delete(SwisContext db, StatisticsEntity entityToDelete)
        {
            // Qualified with SwisEntity to avoid self recursion.
            SwisEntity.Delete(db, entityToDelete);
        }

		/// <summary>
		/// Statically deletes multiple StatisticsEntity's from the SWIS database.
		/// </summary>
		/// <param name="db">The SWIS context.</param>
		/// <param name="entitiesToDelete">The StatisticsEntity's to delete.  
		///                                The StatisticsEntity's Uri property must point to the entity to delete.</param>
		public static void BulkDelete(SwisContext db, StatisticsEntity[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		/// <summary>
		/// Deletes this StatisticsEntity from the SWIS database.
		/// </summary>
		/// <param name="db">The SWIS context.</param>
		public void Delete(SwisContext db)
		{
			Delete(db, this);
		}
    }


    /// <summary>
    /// This entity contains information about a SWIS system.
    /// </summary>
    [EntityAttribute("System.SystemIdentifier")]
    public class SystemIdentifier : Entity, ISwisEntity
    {
        private string _Identifier;
        private Nullable<bool> _IsLocal;

        public SystemIdentifier()
        {
            this.propertyMapping = new Dictionary<string, string>();
            // Keys must match the Property attribute names on Identifier and IsLocal. Values are
            // prefixed with the entity name from the EntityAttribute.
            this.propertyMapping.Add("Identifier", "System.SystemIdentifier.Identifier");
            this.propertyMapping.Add("IsLocal", "System.SystemIdentifier.IsLocal");
        }

        /// <summary>
        /// The ID of the system.
        /// </summary>
        [Property("Identifier")]
        public string Identifier
        { 
            get 
            {
                return this._Identifier;
            }
            set
            {
                SetValue("Identifier", value);
                this._Identifier = value;
            }
        }

        /// <summary>
        /// True if the system's data is local to the current system.
        /// </summary>
        [Property("IsLocal")]
        public Nullable<bool> IsLocal
        { 
            get 
            {
                return this._IsLocal;
            }
            set
            {
                // As in every setter here, SetValue runs first, so a throw leaves _IsLocal
                // unchanged.
                SetValue("IsLocal", value);
                this._IsLocal = value;
            }
        }


        /// <summary>
        /// Statically creates a new SystemIdentifier Entity.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="entityToCreate">A SystemIdentifier containing the properties of the new SystemIdentifier.</param>
        /// <returns>The new SystemIdentifier.</returns>
        public static SystemIdentifier Create(SwisContext db, SystemIdentifier entityToCreate)
        {
            // The entity name must match the EntityAttribute value on SystemIdentifier.
            return Create<SystemIdentifier>(db, "System.SystemIdentifier", entityToCreate);
        }

        /// <summary>
        /// Creates a new SystemIdentifier Entity.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <returns>The new SystemIdentifier.</returns>
        public SystemIdentifier Create(SwisContext db)
        {
            return Create<SystemIdentifier>(db, "System.SystemIdentifier", this);
        }

        /// <summary>
        /// Statically reads a SystemIdentifier using its Uri.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="Uri">The Uri of the SystemIdentifier to read.</param>
        /// <returns>The SystemIdentifier.</returns>
        public static SystemIdentifier Read(SwisContext db, string Uri)
        {
            return Read<SystemIdentifier>(db, Uri);
        }

        /// <summary>
        /// Reads this SystemIdentifier from the SWIS database.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <returns>The new SystemIdentifier.</returns>
        public SystemIdentifier Read(SwisContext db)
        {
            // The returned object is separate, and this instance is left unchanged.
            return Read<SystemIdentifier>(db, this.Uri);
        }

        /// <summary>
        /// Statically updates a SystemIdentifier.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="entityToUpdate">The SystemIdentifier's new value. 
        ///                              The SystemIdentifier's Uri property must point to the entity to update.</param>
        /// <param name="propertySet">The properties to update on the entity.  If this is null, all properties will be updated.</param>
        public static void Update(SwisContext db, SystemIdentifier entityToUpdate, string[] propertySet = null)
        {
            // Qualified with SwisEntity so the call does not bind back to this method.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// Updates this SystemIdentifier in the SWIS database.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="propertySet">The properties to update on the entity.  If this is null, all properties will be updated.</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            Update(db, this, propertySet);
        }

        /// <summary>
        /// Statically deletes a SystemIdentifier from the SWIS database.
        /// </summary>
        /// <param name="db">The SWIS context.</param>
        /// <param name="entityToDelete">The SystemIdentifier to delete.  
        ///                              The SystemIdentifier's Uri property must point to the entity to delete.</param>
        public static void Delete(SwisContext db, SystemIdentifier entityToDelete)
        {
            // Qualified with SwisEntity to avoid self recursion.
            SwisEntity.Delete(db, entityToDelete);
        }

		/// <summary>
		/// Statically deletes multiple SystemIdentifier's from the SWIS database.
		/// </summary>
		/// <param name="db">The SWIS context.</param>
		/// <param name="entitiesToDelete">The SystemIdentifier's to delete.  
		///                                The SystemIdentifier's Uri property must point to the entity to delete.</param>
		public static void BulkDelete(SwisContext db, SystemIdentifier[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		/// <summary>
		/// Deletes this SystemIdentifier from the SWIS database.
		/// </summary>
		/// <param name="db">The SWIS context.</param>
		public void Delete(SwisContext db)
		{
			Delete(db, this);
		}
    }
}
