/*
 * Represents one Metadata.Relationship record as a typed object for LINQ queries against an
 * information service context. The constructor fills a table that maps short property names to
 * qualified names, and each scalar setter hands the new value to the inherited SetValue before
 * storing it in its backing field. The three single-valued navigation properties are plain
 * auto-properties. Each of the three related-collection properties only reads a cached list, which
 * the matching Get method fills by running a query through the supplied context. The Create, Read,
 * Update and Delete members all delegate to SwisEntity: the static forms take the entity
 * explicitly, and the instance forms pass this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Metadata
{
    /// <summary>
    /// The string in the Entity attribute matches the qualified prefix used in propertyMapping and
    /// the type name passed to SwisEntity.Create below, so renaming one without the others leaves
    /// them disagreeing.
    /// </summary>
    [Entity("Metadata.Relationship")]
    public class Relationship : System.Entity, ISwisEntity
    {
        #region Constructors


        /// <summary>
        /// propertyMapping is assigned after base() has run, so this table is what the field holds
        /// once construction ends.
        /// </summary>
        public Relationship() : base()
        {
            // Keys are the same literals used in the Property attributes and SetValue calls, and
            // each value prefixes its key with "Metadata.Relationship.". The table also lists
            // names such as Description, DisplayName and InstanceType that have no property
            // declared in this class. A duplicate key here would make the collection initializer
            // throw ArgumentException on every construction.
            this.propertyMapping = new Dictionary<string, string>()
            {
                {"BaseType", "Metadata.Relationship.BaseType"},
                {"Description", "Metadata.Relationship.Description"},
                {"DisplayName", "Metadata.Relationship.DisplayName"},
                {"InstanceType", "Metadata.Relationship.InstanceType"},
                {"IsInjected", "Metadata.Relationship.IsInjected"},
                {"IsInternal", "Metadata.Relationship.IsInternal"},
                {"IsObsolete", "Metadata.Relationship.IsObsolete"},
                {"Name", "Metadata.Relationship.Name"},
                {"ObsolescenceReason", "Metadata.Relationship.ObsolescenceReason"},
                {"SourceCardinalityMax", "Metadata.Relationship.SourceCardinalityMax"},
                {"SourceCardinalityMin", "Metadata.Relationship.SourceCardinalityMin"},
                {"SourceForeignKeyNames", "Metadata.Relationship.SourceForeignKeyNames"},
                {"SourcePrimaryKeyNames", "Metadata.Relationship.SourcePrimaryKeyNames"},
                {"SourcePropertyDisplayName", "Metadata.Relationship.SourcePropertyDisplayName"},
                {"SourcePropertyName", "Metadata.Relationship.SourcePropertyName"},
                {"SourceType", "Metadata.Relationship.SourceType"},
                {"TargetCardinalityMax", "Metadata.Relationship.TargetCardinalityMax"},
                {"TargetCardinalityMin", "Metadata.Relationship.TargetCardinalityMin"},
                {"TargetForeignKeyNames", "Metadata.Relationship.TargetForeignKeyNames"},
                {"TargetPrimaryKeyNames", "Metadata.Relationship.TargetPrimaryKeyNames"},
                {"TargetPropertyDisplayName", "Metadata.Relationship.TargetPropertyDisplayName"},
                {"TargetPropertyName", "Metadata.Relationship.TargetPropertyName"},
                {"TargetType", "Metadata.Relationship.TargetType"}
            };
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Every scalar property repeats one pattern in which the attribute name, the SetValue key
        /// and the mapping key are the same string, so renaming a property means changing all three
        /// together.
        /// </summary>
        [Property("BaseType")]
        public String BaseType
        {
            get
            {
                return _BaseType;
            }
            set
            {
                // SetValue runs before the field is written, so while it executes the getter still
                // returns the previous value, and if SetValue throws the field keeps its old
                // value.
                SetValue("BaseType", value);
                _BaseType = value;
            }
        }


        /// <summary>
        /// A nullable bool keeps an unset flag (null) distinct from an explicit false; the same
        /// holds for IsInternal and IsObsolete.
        /// </summary>
        [Property("IsInjected")]
        public bool? IsInjected
        {
            get
            {
                return _IsInjected;
            }
            set
            {
                SetValue("IsInjected", value);
                _IsInjected = value;
            }
        }

        [Property("IsInternal")]
        public bool? IsInternal
        {
            get
            {
                return _IsInternal;
            }
            set
            {
                SetValue("IsInternal", value);
                _IsInternal = value;
            }
        }

        [Property("IsObsolete")]
        public bool? IsObsolete
        {
            get
            {
                return _IsObsolete;
            }
            set
            {
                SetValue("IsObsolete", value);
                _IsObsolete = value;
            }
        }

        /// <summary>
        /// Name is the only property in this class marked Key = true.
        /// </summary>
        [Property("Name", Key = true)]
        public String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                SetValue("Name", value);
                _Name = value;
            }
        }

        [Property("ObsolescenceReason")]
        public String ObsolescenceReason
        {
            get
            {
                return _ObsolescenceReason;
            }
            set
            {
                SetValue("ObsolescenceReason", value);
                _ObsolescenceReason = value;
            }
        }

        /// <summary>
        /// Cardinality bounds are held as strings rather than numbers, so nothing here checks their
        /// range or that the minimum does not exceed the maximum.
        /// </summary>
        [Property("SourceCardinalityMax")]
        public String SourceCardinalityMax
        {
            get
            {
                return _SourceCardinalityMax;
            }
            set
            {
                SetValue("SourceCardinalityMax", value);
                _SourceCardinalityMax = value;
            }
        }

        [Property("SourceCardinalityMin")]
        public String SourceCardinalityMin
        {
            get
            {
                return _SourceCardinalityMin;
            }
            set
            {
                SetValue("SourceCardinalityMin", value);
                _SourceCardinalityMin = value;
            }
        }

        /// <summary>
        /// The setter stores the caller's array reference, so later edits to that array's elements
        /// show through the getter without SetValue being called again; the other String[]
        /// properties behave the same way.
        /// </summary>
        [Property("SourceForeignKeyNames")]
        public String[] SourceForeignKeyNames
        {
            get
            {
                return _SourceForeignKeyNames;
            }
            set
            {
                SetValue("SourceForeignKeyNames", value);
                _SourceForeignKeyNames = value;
            }
        }

        [Property("SourcePrimaryKeyNames")]
        public String[] SourcePrimaryKeyNames
        {
            get
            {
                return _SourcePrimaryKeyNames;
            }
            set
            {
                SetValue("SourcePrimaryKeyNames", value);
                _SourcePrimaryKeyNames = value;
            }
        }

        [Property("SourcePropertyDisplayName")]
        public String SourcePropertyDisplayName
        {
            get
            {
                return _SourcePropertyDisplayName;
            }
            set
            {
                SetValue("SourcePropertyDisplayName", value);
                _SourcePropertyDisplayName = value;
            }
        }

        [Property("SourcePropertyName")]
        public String SourcePropertyName
        {
            get
            {
                return _SourcePropertyName;
            }
            set
            {
                SetValue("SourcePropertyName", value);
                _SourcePropertyName = value;
            }
        }

        [Property("SourceType")]
        public String SourceType
        {
            get
            {
                return _SourceType;
            }
            set
            {
                SetValue("SourceType", value);
                _SourceType = value;
            }
        }

        [Property("TargetCardinalityMax")]
        public String TargetCardinalityMax
        {
            get
            {
                return _TargetCardinalityMax;
            }
            set
            {
                SetValue("TargetCardinalityMax", value);
                _TargetCardinalityMax = value;
            }
        }

        [Property("TargetCardinalityMin")]
        public String TargetCardinalityMin
        {
            get
            {
                return _TargetCardinalityMin;
            }
            set
            {
                SetValue("TargetCardinalityMin", value);
                _TargetCardinalityMin = value;
            }
        }

        [Property("TargetForeignKeyNames")]
        public String[] TargetForeignKeyNames
        {
            get
            {
                return _TargetForeignKeyNames;
            }
            set
            {
                SetValue("TargetForeignKeyNames", value);
                _TargetForeignKeyNames = value;
            }
        }

        [Property("TargetPrimaryKeyNames")]
        public String[] TargetPrimaryKeyNames
        {
            get
            {
                return _TargetPrimaryKeyNames;
            }
            set
            {
                SetValue("TargetPrimaryKeyNames", value);
                _TargetPrimaryKeyNames = value;
            }
        }

        [Property("TargetPropertyDisplayName")]
        public String TargetPropertyDisplayName
        {
            get
            {
                return _TargetPropertyDisplayName;
            }
            set
            {
                SetValue("TargetPropertyDisplayName", value);
                _TargetPropertyDisplayName = value;
            }
        }

        [Property("TargetPropertyName")]
        public String TargetPropertyName
        {
            get
            {
                return _TargetPropertyName;
            }
            set
            {
                SetValue("TargetPropertyName", value);
                _TargetPropertyName = value;
            }
        }

        [Property("TargetType")]
        public String TargetType
        {
            get
            {
                return _TargetType;
            }
            set
            {
                SetValue("TargetType", value);
                _TargetType = value;
            }
        }

        #endregion Properties

        #region Fields
        private String _BaseType;
        private Nullable<bool> _IsInjected;
        private Nullable<bool> _IsInternal;
        private Nullable<bool> _IsObsolete;
        private String _Name;
        private String _ObsolescenceReason;
        private String _SourceCardinalityMax;
        private String _SourceCardinalityMin;
        private String[] _SourceForeignKeyNames;
        private String[] _SourcePrimaryKeyNames;
        private String _SourcePropertyDisplayName;
        private String _SourcePropertyName;
        private String _SourceType;
        private String _TargetCardinalityMax;
        private String _TargetCardinalityMin;
        private String[] _TargetForeignKeyNames;
        private String[] _TargetPrimaryKeyNames;
        private String _TargetPropertyDisplayName;
        private String _TargetPropertyName;
        private String _TargetType;
        /// <summary>
        /// These caches hold the last result of GetMetadata, GetSource and GetTarget as object
        /// lists. They start null, and only those three methods assign them.
        /// </summary>
        private List<object> _Metadata = null;
        private List<object> _Source = null;
        private List<object> _Target = null;

        #endregion Fields

        #region Navigation properties

        /// <summary>
        /// Navigation property for getter/setter properties
        /// </summary>
        [Property("Metadata", NavigationProperty = true)]
        public RelationshipMetadata Metadata
        {
            // This auto-property does not call SetValue, unlike the scalar setters, and
            // GetMetadata neither reads nor fills it.
            get;
            set;
        }

        /// <summary>
        /// Navigation property for get-only properties
        /// </summary>
        [Property("AssociatedMetadata", NavigationPropertyCollection = true)]
        public List<RelationshipMetadata> AssociatedMetadata
        {
            get
            {
                // This getter reads only the cache and never queries, so its result reflects the
                // most recent GetMetadata call on this instance.
                var val = CastCollection<RelationshipMetadata>(_Metadata);
                // ToList builds a new list on every access, so edits to the returned list do not
                // alter the cache, and a null from CastCollection is passed through as null.
                return val == null ? null : val.ToList();
            }
        }

        /// <summary>
        /// Getter for get-only associated properties
        /// </summary>
        /// <param name="ctx">SwisContext</param>
        /// <returns>Collection of the associated object</returns>
        public List<RelationshipMetadata> GetMetadata(ValteMex.InformationService.Linq.SwisContext ctx)
        {
            // Both checks run before any query. An empty Uri also throws ArgumentNullException,
            // with the parameter name "Uri".
            if (ctx == null) throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(this.Uri)) throw new ArgumentNullException("Uri");
            // ToList runs the query immediately, so the result is fixed at call time. For example,
            // if this.Uri is "X", only RelationshipMetadata rows whose Relationship.Uri equals "X"
            // are returned.
            var temp = (from p in ctx.Entity<RelationshipMetadata>() where p.Relationship.Uri == Uri select p).ToList();
            // The cache is written only after the query has succeeded, so a query that throws
            // leaves the previously cached list in place.
            _Metadata = CastCollection<object >(temp);
            // The caller receives the typed list, while the cache holds an object-typed copy made
            // from the same list.
            return temp;
        }

        /// <summary>
        /// Navigation property for getter/setter properties
        /// </summary>
        [Property("Source", NavigationProperty = true)]
        public Entity Source
        {
            // Like Metadata, this auto-property is separate from the list that GetSource caches.
            get;
            set;
        }

        /// <summary>
        /// Navigation property for get-only properties
        /// </summary>
        [Property("AssociatedSource", NavigationPropertyCollection = true)]
        public List<Entity> AssociatedSource
        {
            get
            {
                // The cache is null until GetSource has run at least once on this instance.
                var val = CastCollection<Entity>(_Source);
                return val == null ? null : val.ToList();
            }
        }

        /// <summary>
        /// Getter for get-only associated properties
        /// </summary>
        /// <param name="ctx">SwisContext</param>
        /// <returns>Collection of the associated object</returns>
        public List<Entity> GetSource(ValteMex.InformationService.Linq.SwisContext ctx)
        {
            if (ctx == null) throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(this.Uri)) throw new ArgumentNullException("Uri");
            // This follows the same pattern as GetMetadata but queries Entity rows and matches on
            // their Dependents navigation.
            var temp = (from p in ctx.Entity<Entity>() where p.Dependents.Uri == Uri select p).ToList();
            // Each call overwrites the previous cached list rather than merging with it.
            _Source = CastCollection<object >(temp);
            return temp;
        }

        /// <summary>
        /// Navigation property for getter/setter properties
        /// </summary>
        [Property("Target", NavigationProperty = true)]
        public Entity Target
        {
            get;
            set;
        }

        /// <summary>
        /// Navigation property for get-only properties
        /// </summary>
        [Property("AssociatedTarget", NavigationPropertyCollection = true)]
        public List<Entity> AssociatedTarget
        {
            get
            {
                // The cache is null until GetTarget has run at least once on this instance.
                var val = CastCollection<Entity>(_Target);
                return val == null ? null : val.ToList();
            }
        }

        /// <summary>
        /// Getter for get-only associated properties
        /// </summary>
        /// <param name="ctx">SwisContext</param>
        /// <returns>Collection of the associated object</returns>
        public List<Entity> GetTarget(ValteMex.InformationService.Linq.SwisContext ctx)
        {
            if (ctx == null) throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(this.Uri)) throw new ArgumentNullException("Uri");
            // This differs from GetSource only in matching on the Antecedents navigation instead
            // of Dependents.
            var temp = (from p in ctx.Entity<Entity>() where p.Antecedents.Uri == Uri select p).ToList();
            _Target = CastCollection<object >(temp);
            return temp;
        }
        #endregion Navigation properties

        #region Methods

        /// <summary>
        /// Creates and saves the model, returns the saved model
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entityToCreate">entity to be create</param>
        public static Relationship Create(SwisContext db, Relationship entityToCreate)
        {
            // The type name passed here must stay equal to the Entity attribute string, and the
            // method returns SwisEntity.Create's result rather than the argument.
            return SwisEntity.Create<Relationship>(db, "Metadata.Relationship", entityToCreate);
        }

        /// <summary>
        /// Creates and saves the model, returns the saved model
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <returns>model</returns>
        public Relationship Create(SwisContext db)
        {
            // This behaves like the static overload with this passed as the entity to create.
            return SwisEntity.Create<Relationship>(db, "Metadata.Relationship", this);
        }

        /// <summary>
        /// Returns the model defined by Uri
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="Uri">string uri of the model to retrieve</param>
        /// <returns>model defined the by the passed Uri</returns>
        public static Relationship Read(SwisContext db, string Uri)
        {
            // This reads by any given Uri, whereas the instance overload below needs this.Uri to
            // be set first.
            return SwisEntity.Read<Relationship>(db, Uri);
        }

        /// <summary>
        /// Returns the model defined by this.Uri
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <returns>model defined the by this.Uri</returns>
        public Relationship Read(SwisContext db)
        {
            // This passes the inherited Uri unchanged and does not check it for null or empty,
            // unlike the Get methods above.
            return SwisEntity.Read<Relationship>(db, Uri);
        }

        /// <summary>
        /// Updates the given model for all properties, or the properties included in <paramref name="propertySet"/>
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entityToUpdate">entity to update</param>
        /// <param name="propertySet">propertySet to use in the update</param>
        public static void Update(SwisContext db, Relationship entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is passed straight through, and per the summary that selects all
            // properties.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// Updates a model for all properties or the properties included in <paramref name="propertySet"/>
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="propertySet">propertySet to use in the update</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Same as the static Update, with this as the entity.
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Deletes the model
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entityToDelete">entity to delete</param>
        public static void Delete(SwisContext db, Relationship entityToDelete)
        {
            // The entity is passed through with no null check at this level.
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Deletes all the models in <paramref name="entitiesToDelete"/> array
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entitiesToDelete">entities to delete</param>
        public static void BulkDelete(SwisContext db, Relationship[] entitiesToDelete)
        {
            // The whole array is handed over in one call rather than by looping over Delete.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Deletes this.model
        /// </summary>
        /// <param name="db">swis context to us</param>
        public void Delete(SwisContext db)
        {
            // Same as the static Delete, with this as the entity.
            SwisEntity.Delete(db, this);
        }
        #endregion Methods
    }
}
