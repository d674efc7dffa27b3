/*
 * Defines six entity classes that give typed access to Orion entities through a SwisContext. Each
 * constructor fills propertyMapping, which maps a property name to a "schema.table.column" string.
 * Each setter passes the new value to SetValue and then stores it in its backing field. The
 * Create, Read, Update and Delete methods forward to SwisEntity; Create passes the same entity
 * name that the class's EntityAttribute carries. Four classes can load a related Container or
 * Nodes list with GetContainer or GetNode, which caches it for the Associated* property, so that
 * property is only filled after that call. The instance Read, Update and Delete methods and the
 * Get* methods work on the inherited Uri.
 */
using UsageByDays = ValteMex.InformationService.Linq.Plugins.OLM.Orion.UsageByDays;
using Nodes = ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    /// <summary>
    /// Maps rows of dbo.ContainerMemberSnapshots. It derives from Entity, while the other classes
    /// here derive from StatisticsEntity or UsageByDays. Its key is ContainerMemberSnapshotID, and
    /// it can resolve its owning Container through GetContainer.
    /// </summary>
    [ValteMex.InformationService.Linq.EntityAttribute("Orion.ContainerMemberSnapshots")]
    public class ContainerMemberSnapshots : Entity, ISwisEntity
    {
        public ContainerMemberSnapshots()
        {
            // Every key names a property declared below, and every value is the same-named column
            // in dbo.ContainerMemberSnapshots. A property renamed without changing its key here
            // would no longer line up with its column.
            this.propertyMapping = new Dictionary<string, string>
            {
                {"ContainerID", "dbo.ContainerMemberSnapshots.ContainerID"},
                {"ContainerMemberSnapshotID", "dbo.ContainerMemberSnapshots.ContainerMemberSnapshotID"},
                {"Description", "dbo.ContainerMemberSnapshots.Description"},
                {"EntityDisplayName", "dbo.ContainerMemberSnapshots.EntityDisplayName"},
                {"EntityDisplayNamePlural", "dbo.ContainerMemberSnapshots.EntityDisplayNamePlural"},
                {"EntityID", "dbo.ContainerMemberSnapshots.EntityID"},
                {"EntityType", "dbo.ContainerMemberSnapshots.EntityType"},
                {"FullName", "dbo.ContainerMemberSnapshots.FullName"},
                {"MemberAncestorDetailsUrls", "dbo.ContainerMemberSnapshots.MemberAncestorDetailsUrls"},
                {"MemberAncestorDisplayNames", "dbo.ContainerMemberSnapshots.MemberAncestorDisplayNames"},
                {"MemberUri", "dbo.ContainerMemberSnapshots.MemberUri"},
                {"Name", "dbo.ContainerMemberSnapshots.Name"},
                {"Status", "dbo.ContainerMemberSnapshots.Status"}
            };
        }

        /// <summary>
        /// The nullable backing field reads as null until the setter runs, so an unset ContainerID
        /// is told apart from 0.
        /// </summary>
        private Nullable<int> _ContainerID;
        [ValteMex.InformationService.Linq.PropertyAttribute("ContainerID")]
        public Nullable<int> ContainerID
        {
            get { return this._ContainerID; }
            // SetValue gets the new value before the field is assigned. If SetValue throws, the
            // getter still returns the previous value. Every setter in this document follows this
            // same order.
            set
            {
                SetValue("ContainerID", value);
                this._ContainerID = value;
            }
        }

        private Nullable<long> _ContainerMemberSnapshotID;
        /// <summary>
        /// Key = true marks ContainerMemberSnapshotID as the only key property of this class.
        /// CPUMultiLoad, by contrast, marks two key properties.
        /// </summary>
        [ValteMex.InformationService.Linq.PropertyAttribute("ContainerMemberSnapshotID", Key = true)]
        public Nullable<long> ContainerMemberSnapshotID
        {
            get { return this._ContainerMemberSnapshotID; }
            set
            {
                SetValue("ContainerMemberSnapshotID", value);
                this._ContainerMemberSnapshotID = value;
            }
        }

        private string _Description;
        [ValteMex.InformationService.Linq.PropertyAttribute("Description")]
        public string Description
        {
            get { return this._Description; }
            set
            {
                SetValue("Description", value);
                this._Description = value;
            }
        }

        private string _EntityDisplayName;
        [ValteMex.InformationService.Linq.PropertyAttribute("EntityDisplayName")]
        public string EntityDisplayName
        {
            get { return this._EntityDisplayName; }
            set
            {
                SetValue("EntityDisplayName", value);
                this._EntityDisplayName = value;
            }
        }

        private string _EntityDisplayNamePlural;
        [ValteMex.InformationService.Linq.PropertyAttribute("EntityDisplayNamePlural")]
        public string EntityDisplayNamePlural
        {
            get { return this._EntityDisplayNamePlural; }
            set
            {
                SetValue("EntityDisplayNamePlural", value);
                this._EntityDisplayNamePlural = value;
            }
        }

        private Nullable<long> _EntityID;
        [ValteMex.InformationService.Linq.PropertyAttribute("EntityID")]
        public Nullable<long> EntityID
        {
            get { return this._EntityID; }
            set
            {
                SetValue("EntityID", value);
                this._EntityID = value;
            }
        }

        private string _EntityType;
        [ValteMex.InformationService.Linq.PropertyAttribute("EntityType")]
        public string EntityType
        {
            get { return this._EntityType; }
            set
            {
                SetValue("EntityType", value);
                this._EntityType = value;
            }
        }

        private string _FullName;
        [ValteMex.InformationService.Linq.PropertyAttribute("FullName")]
        public string FullName
        {
            get { return this._FullName; }
            set
            {
                SetValue("FullName", value);
                this._FullName = value;
            }
        }

        private string _MemberAncestorDetailsUrls;
        [ValteMex.InformationService.Linq.PropertyAttribute("MemberAncestorDetailsUrls")]
        public string MemberAncestorDetailsUrls
        {
            get { return this._MemberAncestorDetailsUrls; }
            set
            {
                SetValue("MemberAncestorDetailsUrls", value);
                this._MemberAncestorDetailsUrls = value;
            }
        }

        private string _MemberAncestorDisplayNames;
        [ValteMex.InformationService.Linq.PropertyAttribute("MemberAncestorDisplayNames")]
        public string MemberAncestorDisplayNames
        {
            get { return this._MemberAncestorDisplayNames; }
            set
            {
                SetValue("MemberAncestorDisplayNames", value);
                this._MemberAncestorDisplayNames = value;
            }
        }

        /// <summary>
        /// The member is held as a System.Uri object, while the Uri inherited from the base is
        /// compared as a string in GetContainer.
        /// </summary>
        private global::System.Uri _MemberUri;
        [ValteMex.InformationService.Linq.PropertyAttribute("MemberUri")]
        public global::System.Uri MemberUri
        {
            get { return this._MemberUri; }
            set
            {
                SetValue("MemberUri", value);
                this._MemberUri = value;
            }
        }

        private string _Name;
        [ValteMex.InformationService.Linq.PropertyAttribute("Name")]
        public string Name
        {
            get { return this._Name; }
            set
            {
                SetValue("Name", value);
                this._Name = value;
            }
        }

        private Nullable<int> _Status;
        [ValteMex.InformationService.Linq.PropertyAttribute("Status")]
        public Nullable<int> Status
        {
            get { return this._Status; }
            set
            {
                SetValue("Status", value);
                this._Status = value;
            }
        }

        /// <summary>
        /// This navigation property is a plain auto-property. GetContainer does not assign it; it
        /// fills only the private _Container list.
        /// </summary>
        [ValteMex.InformationService.Linq.PropertyAttribute("Container", NavigationProperty = true)]
        public Container Container { get; set; }

        /// <summary>
        /// Holds the result of the last GetContainer call as a list of object, and
        /// AssociatedContainer casts it back. It stays at its default until GetContainer has run on
        /// this instance.
        /// </summary>
        private List<object> _Container;

        [ValteMex.InformationService.Linq.PropertyAttribute("AssociatedContainer", NavigationPropertyCollection = true)]
        public List<Container> AssociatedContainer
        {
            // Casts the cached list back to Container and returns a new list built with ToList.
            // The caller can therefore add or remove items without touching _Container. When the
            // cast yields null, the getter returns null instead of an empty list.
            get
            {
                List<Container> casted_item = base.CastCollection<Container>(this._Container);
                if ((casted_item != null))
                {
                    return casted_item.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Fetches the Container entities whose MemberSnapshots navigation has the same Uri as this
        /// snapshot. It caches them in _Container and returns them, and each call replaces the
        /// previous cache.
        /// </summary>
        public List<Container> GetContainer(SwisContext ctx)
        {
            if ((ctx == null))
            {
                throw new global::System.ArgumentNullException("ctx");
            }
            // Both a null and an empty Uri are rejected with ArgumentNullException, because a
            // blank Uri cannot be matched in the filter below.
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException("Uri");
            }
            // ToList runs the filtered query at once, so the list that is cached and returned is a
            // fixed result, not a query that runs again on each enumeration.
            List<Container> instance = ctx.Entity<Container>().Where(p => p.MemberSnapshots.Uri == this.Uri).ToList();
            // The cache is stored as object so that the untyped base helper can hold it;
            // AssociatedContainer restores the Container type when it reads it.
            this._Container = base.CastCollection<object>(instance);
            return instance;
        }


        /// <summary>
        /// The static overload creates the given entity under "Orion.ContainerMemberSnapshots" and
        /// returns what SwisEntity.Create returns, typed as this class.
        /// </summary>
        public static ContainerMemberSnapshots Create(SwisContext db, ContainerMemberSnapshots entityToCreate)
        {
            return SwisEntity.Create(db, "Orion.ContainerMemberSnapshots", entityToCreate);
        }

        /// <summary>
        /// The instance overload does the same with this object as the entity to create.
        /// </summary>
        public ContainerMemberSnapshots Create(SwisContext db)
        {
            return SwisEntity.Create(db, "Orion.ContainerMemberSnapshots", this);
        }

        /// <summary>
        /// Reads one entity by the Uri passed in. The instance overload below uses this.Uri
        /// instead.
        /// </summary>
        public static ContainerMemberSnapshots Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<ContainerMemberSnapshots>(db, Uri);
        }

        public ContainerMemberSnapshots Read(SwisContext db)
        {
            return SwisEntity.Read<ContainerMemberSnapshots>(db, this.Uri);
        }

        /// <summary>
        /// propertySet defaults to null and is passed through as is to SwisEntity.Update, together
        /// with the entity.
        /// </summary>
        public static void Update(SwisContext db, ContainerMemberSnapshots entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// The static Delete removes the given entity; the instance Delete at the end of the class
        /// passes this instead.
        /// </summary>
        public static void Delete(SwisContext db, ContainerMemberSnapshots entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Deletes an array of entities in one SwisEntity.BulkDelete call instead of calling Delete
        /// once for each.
        /// </summary>
        public static void BulkDelete(SwisContext db, ContainerMemberSnapshots[] entitiesToDelete)
        {
            SwisContext by = db;
            // C# array covariance lets a ContainerMemberSnapshots[] be assigned to object[]
            // without copying, so BulkDelete receives the caller's own array.
            object[] entitiesToDelete2 = entitiesToDelete;
            SwisEntity.BulkDelete(by, entitiesToDelete2);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }

    /// <summary>
    /// Maps rows of dbo.Containers_ContainerStatus. It derives from StatisticsEntity and can
    /// resolve its Container through GetContainer, filtered on the ContainerStatus navigation.
    /// </summary>
    [ValteMex.InformationService.Linq.EntityAttribute("Orion.ContainerStatus")]
    public class ContainerStatus : StatisticsEntity, ISwisEntity
    {
        public ContainerStatus()
        {
            // Several property names differ from their column names. ContainerID reads GroupID,
            // PercentAvailability reads GroupPercentAvailability, and Status reads
            // GroupAvailability. DateTime and ObservationTimestamp both map to the one DateTime
            // column, and Weight and ObservationTimestamp have no property declared in this class.
            this.propertyMapping = new Dictionary<string, string>
            {
                {"ContainerID", "dbo.Containers_ContainerStatus.GroupID"},
                {"DateTime", "dbo.Containers_ContainerStatus.DateTime"},
                {"ObservationTimestamp", "dbo.Containers_ContainerStatus.DateTime"},
                {"PercentAvailability", "dbo.Containers_ContainerStatus.GroupPercentAvailability"},
                {"PercentMembersAvailability", "dbo.Containers_ContainerStatus.PercentMembersAvailability"},
                {"Status", "dbo.Containers_ContainerStatus.GroupAvailability"},
                {"Weight", "dbo.Containers_ContainerStatus.Weight"}
            };
        }

        private Nullable<int> _ContainerID;
        [ValteMex.InformationService.Linq.PropertyAttribute("ContainerID")]
        public Nullable<int> ContainerID
        {
            get { return this._ContainerID; }
            set
            {
                SetValue("ContainerID", value);
                this._ContainerID = value;
            }
        }

        /// <summary>
        /// The property is named DateTime, so inside this class the bare name DateTime refers to
        /// this member. The type is written as Nullable&lt;DateTime&gt;, where it still resolves to
        /// the struct.
        /// </summary>
        private Nullable<DateTime> _DateTime;
        [ValteMex.InformationService.Linq.PropertyAttribute("DateTime")]
        public Nullable<DateTime> DateTime
        {
            get { return this._DateTime; }
            set
            {
                SetValue("DateTime", value);
                this._DateTime = value;
            }
        }

        /// <summary>
        /// PercentAvailability is an int, unlike the double values in CPULoad, and it is filled
        /// from the GroupPercentAvailability column.
        /// </summary>
        private Nullable<int> _PercentAvailability;
        [ValteMex.InformationService.Linq.PropertyAttribute("PercentAvailability")]
        public Nullable<int> PercentAvailability
        {
            get { return this._PercentAvailability; }
            set
            {
                SetValue("PercentAvailability", value);
                this._PercentAvailability = value;
            }
        }

        private Nullable<int> _PercentMembersAvailability;
        [ValteMex.InformationService.Linq.PropertyAttribute("PercentMembersAvailability")]
        public Nullable<int> PercentMembersAvailability
        {
            get { return this._PercentMembersAvailability; }
            set
            {
                SetValue("PercentMembersAvailability", value);
                this._PercentMembersAvailability = value;
            }
        }

        private Nullable<int> _Status;
        [ValteMex.InformationService.Linq.PropertyAttribute("Status")]
        public Nullable<int> Status
        {
            get { return this._Status; }
            set
            {
                SetValue("Status", value);
                this._Status = value;
            }
        }

        /// <summary>
        /// Like the navigation property in ContainerMemberSnapshots, Container is not set by
        /// GetContainer; only _Container is filled.
        /// </summary>
        [ValteMex.InformationService.Linq.PropertyAttribute("Container", NavigationProperty = true)]
        public Container Container { get; set; }

        private List<object> _Container;

        [ValteMex.InformationService.Linq.PropertyAttribute("AssociatedContainer", NavigationPropertyCollection = true)]
        public List<Container> AssociatedContainer
        {
            // Returns a new list made from the cached _Container, or null when the cast yields
            // null. Read it only after calling GetContainer on this same instance.
            get
            {
                List<Container> casted_item = base.CastCollection<Container>(this._Container);
                if ((casted_item != null))
                {
                    return casted_item.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Needs a non-null context and a non-empty Uri. It then loads, caches and returns the
        /// containers whose ContainerStatus navigation has this status entity's Uri.
        /// </summary>
        public List<Container> GetContainer(SwisContext ctx)
        {
            if ((ctx == null))
            {
                throw new global::System.ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException("Uri");
            }
            // The filter goes through ContainerStatus, while ContainerMemberSnapshots filters on
            // MemberSnapshots. Copying this method to another class means changing the navigation
            // name as well as the types.
            List<Container> instance = ctx.Entity<Container>().Where(p => p.ContainerStatus.Uri == this.Uri).ToList();
            this._Container = base.CastCollection<object>(instance);
            return instance;
        }


        /// <summary>
        /// Entity creation uses the name "Orion.ContainerStatus", the same name as this class's
        /// EntityAttribute.
        /// </summary>
        public static ContainerStatus Create(SwisContext db, ContainerStatus entityToCreate)
        {
            return SwisEntity.Create(db, "Orion.ContainerStatus", entityToCreate);
        }

        public ContainerStatus Create(SwisContext db)
        {
            return SwisEntity.Create(db, "Orion.ContainerStatus", this);
        }

        public static ContainerStatus Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<ContainerStatus>(db, Uri);
        }

        public ContainerStatus Read(SwisContext db)
        {
            return SwisEntity.Read<ContainerStatus>(db, this.Uri);
        }

        /// <summary>
        /// Only the properties named in propertySet are passed along as the update set. When it is
        /// null, SwisEntity.Update gets null.
        /// </summary>
        public static void Update(SwisContext db, ContainerStatus entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, ContainerStatus entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// The ContainerStatus[] is passed as object[] through array covariance. Storing an object
        /// of another type into that array would throw ArrayTypeMismatchException.
        /// </summary>
        public static void BulkDelete(SwisContext db, ContainerStatus[] entitiesToDelete)
        {
            SwisContext by = db;
            object[] entitiesToDelete2 = entitiesToDelete;
            SwisEntity.BulkDelete(by, entitiesToDelete2);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }

    /// <summary>
    /// Maps rows of dbo.CPULoad, which carry CPU load and memory figures per NodeID. It derives
    /// from StatisticsEntity and can resolve its Nodes through the CPULoadHistory navigation.
    /// </summary>
    [ValteMex.InformationService.Linq.EntityAttribute("Orion.CPULoad")]
    public class CPULoad : StatisticsEntity, ISwisEntity
    {
        public CPULoad()
        {
            // Every column comes from dbo.CPULoad. ObservationTimestamp shares the DateTime
            // column; for example, a row with DateTime 10:00 reads 10:00 under both names. Weight
            // has no property in this class.
            this.propertyMapping = new Dictionary<string, string>
            {
                {"Archive", "dbo.CPULoad.Archive"},
                {"AvgLoad", "dbo.CPULoad.AvgLoad"},
                {"AvgMemoryUsed", "dbo.CPULoad.AvgMemoryUsed"},
                {"AvgPercentMemoryUsed", "dbo.CPULoad.AvgPercentMemoryUsed"},
                {"DateTime", "dbo.CPULoad.DateTime"},
                {"MaxLoad", "dbo.CPULoad.MaxLoad"},
                {"MaxMemoryUsed", "dbo.CPULoad.MaxMemoryUsed"},
                {"MinLoad", "dbo.CPULoad.MinLoad"},
                {"MinMemoryUsed", "dbo.CPULoad.MinMemoryUsed"},
                {"NodeID", "dbo.CPULoad.NodeID"},
                {"ObservationTimestamp", "dbo.CPULoad.DateTime"},
                {"TotalMemory", "dbo.CPULoad.TotalMemory"},
                {"Weight", "dbo.CPULoad.Weight"}
            };
        }

        /// <summary>
        /// Archive is a nullable byte, the narrowest type in this class. The Nullable wrapper keeps
        /// an unset value as null rather than 0.
        /// </summary>
        private Nullable<Byte> _Archive;
        [ValteMex.InformationService.Linq.PropertyAttribute("Archive")]
        public Nullable<Byte> Archive
        {
            get { return this._Archive; }
            set
            {
                SetValue("Archive", value);
                this._Archive = value;
            }
        }

        /// <summary>
        /// The load values AvgLoad, MinLoad and MaxLoad are Int16, while the memory values are
        /// double. Code that mixes them must convert the types.
        /// </summary>
        private Nullable<Int16> _AvgLoad;
        [ValteMex.InformationService.Linq.PropertyAttribute("AvgLoad")]
        public Nullable<Int16> AvgLoad
        {
            get { return this._AvgLoad; }
            set
            {
                SetValue("AvgLoad", value);
                this._AvgLoad = value;
            }
        }

        private Nullable<global::System.Double> _AvgMemoryUsed;
        [ValteMex.InformationService.Linq.PropertyAttribute("AvgMemoryUsed")]
        public Nullable<global::System.Double> AvgMemoryUsed
        {
            get { return this._AvgMemoryUsed; }
            set
            {
                SetValue("AvgMemoryUsed", value);
                this._AvgMemoryUsed = value;
            }
        }

        private Nullable<global::System.Double> _AvgPercentMemoryUsed;
        [ValteMex.InformationService.Linq.PropertyAttribute("AvgPercentMemoryUsed")]
        public Nullable<global::System.Double> AvgPercentMemoryUsed
        {
            get { return this._AvgPercentMemoryUsed; }
            set
            {
                SetValue("AvgPercentMemoryUsed", value);
                this._AvgPercentMemoryUsed = value;
            }
        }

        private Nullable<DateTime> _DateTime;
        [ValteMex.InformationService.Linq.PropertyAttribute("DateTime")]
        public Nullable<DateTime> DateTime
        {
            get { return this._DateTime; }
            set
            {
                SetValue("DateTime", value);
                this._DateTime = value;
            }
        }

        private Nullable<Int16> _MaxLoad;
        [ValteMex.InformationService.Linq.PropertyAttribute("MaxLoad")]
        public Nullable<Int16> MaxLoad
        {
            get { return this._MaxLoad; }
            set
            {
                SetValue("MaxLoad", value);
                this._MaxLoad = value;
            }
        }

        private Nullable<global::System.Double> _MaxMemoryUsed;
        [ValteMex.InformationService.Linq.PropertyAttribute("MaxMemoryUsed")]
        public Nullable<global::System.Double> MaxMemoryUsed
        {
            get { return this._MaxMemoryUsed; }
            set
            {
                SetValue("MaxMemoryUsed", value);
                this._MaxMemoryUsed = value;
            }
        }

        private Nullable<Int16> _MinLoad;
        [ValteMex.InformationService.Linq.PropertyAttribute("MinLoad")]
        public Nullable<Int16> MinLoad
        {
            get { return this._MinLoad; }
            set
            {
                SetValue("MinLoad", value);
                this._MinLoad = value;
            }
        }

        private Nullable<global::System.Double> _MinMemoryUsed;
        [ValteMex.InformationService.Linq.PropertyAttribute("MinMemoryUsed")]
        public Nullable<global::System.Double> MinMemoryUsed
        {
            get { return this._MinMemoryUsed; }
            set
            {
                SetValue("MinMemoryUsed", value);
                this._MinMemoryUsed = value;
            }
        }

        private Nullable<int> _NodeID;
        [ValteMex.InformationService.Linq.PropertyAttribute("NodeID")]
        public Nullable<int> NodeID
        {
            get { return this._NodeID; }
            set
            {
                SetValue("NodeID", value);
                this._NodeID = value;
            }
        }

        private Nullable<global::System.Double> _TotalMemory;
        [ValteMex.InformationService.Linq.PropertyAttribute("TotalMemory")]
        public Nullable<global::System.Double> TotalMemory
        {
            get { return this._TotalMemory; }
            set
            {
                SetValue("TotalMemory", value);
                this._TotalMemory = value;
            }
        }

        /// <summary>
        /// Node is a navigation auto-property. GetNode fills _Node instead, so Node and
        /// AssociatedNode can hold different data.
        /// </summary>
        [ValteMex.InformationService.Linq.PropertyAttribute("Node", NavigationProperty = true)]
        public Nodes Node { get; set; }

        private List<object> _Node;

        [ValteMex.InformationService.Linq.PropertyAttribute("AssociatedNode", NavigationPropertyCollection = true)]
        public List<Nodes> AssociatedNode
        {
            get
            {
                // Casts the _Node cache back to Nodes and copies it with ToList. The result is
                // null when the cast yields null, which is the case to expect before GetNode has
                // run.
                List<Nodes> casted_item = base.CastCollection<Nodes>(this._Node);
                if ((casted_item != null))
                {
                    return casted_item.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null ctx and for a null or empty Uri. It then queries
        /// Nodes whose CPULoadHistory has this entity's Uri, caches the result in _Node and returns
        /// it.
        /// </summary>
        public List<Nodes> GetNode(SwisContext ctx)
        {
            if ((ctx == null))
            {
                throw new global::System.ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException("Uri");
            }
            // The lambda captures this, so this.Uri is read when ToList runs the query, right
            // after the checks above.
            List<Nodes> instance = ctx.Entity<Nodes>().Where(p => p.CPULoadHistory.Uri == this.Uri).ToList();
            this._Node = base.CastCollection<object>(instance);
            return instance;
        }


        /// <summary>
        /// Creates a record under "Orion.CPULoad"; both Create overloads use this name.
        /// </summary>
        public static CPULoad Create(SwisContext db, CPULoad entityToCreate)
        {
            return SwisEntity.Create(db, "Orion.CPULoad", entityToCreate);
        }

        public CPULoad Create(SwisContext db)
        {
            return SwisEntity.Create(db, "Orion.CPULoad", this);
        }

        public static CPULoad Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<CPULoad>(db, Uri);
        }

        public CPULoad Read(SwisContext db)
        {
            return SwisEntity.Read<CPULoad>(db, this.Uri);
        }

        public static void Update(SwisContext db, CPULoad entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, CPULoad entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Forwards the whole array in one BulkDelete call. An empty array is passed through as is,
        /// with no check in this method.
        /// </summary>
        public static void BulkDelete(SwisContext db, CPULoad[] entitiesToDelete)
        {
            SwisContext by = db;
            object[] entitiesToDelete2 = entitiesToDelete;
            SwisEntity.BulkDelete(by, entitiesToDelete2);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }

    /// <summary>
    /// Derives from the UsageByDays alias and adds only MetricName. Its mapping reads
    /// dbo.CPULoadByDays, and there PercentAvgUsage takes the AvgLoad column.
    /// </summary>
    [ValteMex.InformationService.Linq.EntityAttribute("Orion.CPULoadAverageByDays")]
    public class CPULoadAverageByDays : UsageByDays, ISwisEntity
    {
        public CPULoadAverageByDays()
        {
            // InstanceId maps to the NodeId column, so a by-days row for node 5 has InstanceId 5.
            // DateTime and PercentAvgUsage are not declared in this class.
            this.propertyMapping = new Dictionary<string, string>
            {
                {"DateTime", "dbo.CPULoadByDays.DateTime"},
                {"InstanceId", "dbo.CPULoadByDays.NodeId"},
                {"PercentAvgUsage", "dbo.CPULoadByDays.AvgLoad"}
            };
        }

        /// <summary>
        /// MetricName has a backing field and setter like the other properties, but no
        /// propertyMapping entry.
        /// </summary>
        private string _MetricName;
        [ValteMex.InformationService.Linq.PropertyAttribute("MetricName")]
        public string MetricName
        {
            get { return this._MetricName; }
            set
            {
                SetValue("MetricName", value);
                this._MetricName = value;
            }
        }

        /// <summary>
        /// Creates under "Orion.CPULoadAverageByDays", even though the mapped columns come from the
        /// table dbo.CPULoadByDays.
        /// </summary>
        public static CPULoadAverageByDays Create(SwisContext db, CPULoadAverageByDays entityToCreate)
        {
            return SwisEntity.Create(db, "Orion.CPULoadAverageByDays", entityToCreate);
        }

        public CPULoadAverageByDays Create(SwisContext db)
        {
            return SwisEntity.Create(db, "Orion.CPULoadAverageByDays", this);
        }

        public static CPULoadAverageByDays Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<CPULoadAverageByDays>(db, Uri);
        }

        public CPULoadAverageByDays Read(SwisContext db)
        {
            return SwisEntity.Read<CPULoadAverageByDays>(db, this.Uri);
        }

        public static void Update(SwisContext db, CPULoadAverageByDays entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, CPULoadAverageByDays entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, CPULoadAverageByDays[] entitiesToDelete)
        {
            SwisContext by = db;
            object[] entitiesToDelete2 = entitiesToDelete;
            SwisEntity.BulkDelete(by, entitiesToDelete2);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }

    /// <summary>
    /// Uses the same table and keys as CPULoadAverageByDays. The one difference is that
    /// PercentAvgUsage reads AvgPercentMemoryUsed instead of AvgLoad, so a row shows its memory
    /// percentage where the other class shows load.
    /// </summary>
    [ValteMex.InformationService.Linq.EntityAttribute("Orion.CPUMemoryAverageUsageByDays")]
    public class CPUMemoryAverageUsageByDays : UsageByDays, ISwisEntity
    {
        public CPUMemoryAverageUsageByDays()
        {
            // Only the PercentAvgUsage column differs from the CPULoadAverageByDays mapping. A
            // change to the shared DateTime or InstanceId entries must be made in both classes.
            this.propertyMapping = new Dictionary<string, string>
            {
                {"DateTime", "dbo.CPULoadByDays.DateTime"},
                {"InstanceId", "dbo.CPULoadByDays.NodeId"},
                {"PercentAvgUsage", "dbo.CPULoadByDays.AvgPercentMemoryUsed"}
            };
        }

        private string _MetricName;
        [ValteMex.InformationService.Linq.PropertyAttribute("MetricName")]
        public string MetricName
        {
            get { return this._MetricName; }
            set
            {
                SetValue("MetricName", value);
                this._MetricName = value;
            }
        }

        /// <summary>
        /// The entity name "Orion.CPUMemoryAverageUsageByDays" passed here must match the
        /// EntityAttribute above for this class.
        /// </summary>
        public static CPUMemoryAverageUsageByDays Create(SwisContext db, CPUMemoryAverageUsageByDays entityToCreate)
        {
            return SwisEntity.Create(db, "Orion.CPUMemoryAverageUsageByDays", entityToCreate);
        }

        public CPUMemoryAverageUsageByDays Create(SwisContext db)
        {
            return SwisEntity.Create(db, "Orion.CPUMemoryAverageUsageByDays", this);
        }

        public static CPUMemoryAverageUsageByDays Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<CPUMemoryAverageUsageByDays>(db, Uri);
        }

        public CPUMemoryAverageUsageByDays Read(SwisContext db)
        {
            return SwisEntity.Read<CPUMemoryAverageUsageByDays>(db, this.Uri);
        }

        public static void Update(SwisContext db, CPUMemoryAverageUsageByDays entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, CPUMemoryAverageUsageByDays entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, CPUMemoryAverageUsageByDays[] entitiesToDelete)
        {
            SwisContext by = db;
            object[] entitiesToDelete2 = entitiesToDelete;
            SwisEntity.BulkDelete(by, entitiesToDelete2);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }

    /// <summary>
    /// Maps rows of dbo.CPUMultiLoad, which hold one row per CPU of a node. It derives from
    /// StatisticsEntity and uses TimeStampUTC in place of a DateTime property.
    /// </summary>
    [ValteMex.InformationService.Linq.EntityAttribute("Orion.CPUMultiLoad")]
    public class CPUMultiLoad : StatisticsEntity, ISwisEntity
    {
        public CPUMultiLoad()
        {
            // Both ObservationTimestamp and TimeStampUTC map to the TimeStampUTC column, so the
            // observation time of these rows is a UTC value. Weight has no property in this class.
            this.propertyMapping = new Dictionary<string, string>
            {
                {"AvgLoad", "dbo.CPUMultiLoad.AvgLoad"},
                {"CPUIndex", "dbo.CPUMultiLoad.CPUIndex"},
                {"MaxLoad", "dbo.CPUMultiLoad.MaxLoad"},
                {"MinLoad", "dbo.CPUMultiLoad.MinLoad"},
                {"NodeID", "dbo.CPUMultiLoad.NodeID"},
                {"ObservationTimestamp", "dbo.CPUMultiLoad.TimeStampUTC"},
                {"TimeStampUTC", "dbo.CPUMultiLoad.TimeStampUTC"},
                {"Weight", "dbo.CPUMultiLoad.Weight"}
            };
        }

        private Nullable<Int16> _AvgLoad;
        [ValteMex.InformationService.Linq.PropertyAttribute("AvgLoad")]
        public Nullable<Int16> AvgLoad
        {
            get { return this._AvgLoad; }
            set
            {
                SetValue("AvgLoad", value);
                this._AvgLoad = value;
            }
        }

        private Nullable<Int16> _CPUIndex;
        /// <summary>
        /// CPUIndex is one of two key properties. For example, NodeID 5 with CPUIndex 0 and NodeID
        /// 5 with CPUIndex 1 are separate entities.
        /// </summary>
        [ValteMex.InformationService.Linq.PropertyAttribute("CPUIndex", Key = true)]
        public Nullable<Int16> CPUIndex
        {
            get { return this._CPUIndex; }
            set
            {
                SetValue("CPUIndex", value);
                this._CPUIndex = value;
            }
        }

        private Nullable<Int16> _MaxLoad;
        [ValteMex.InformationService.Linq.PropertyAttribute("MaxLoad")]
        public Nullable<Int16> MaxLoad
        {
            get { return this._MaxLoad; }
            set
            {
                SetValue("MaxLoad", value);
                this._MaxLoad = value;
            }
        }

        private Nullable<Int16> _MinLoad;
        [ValteMex.InformationService.Linq.PropertyAttribute("MinLoad")]
        public Nullable<Int16> MinLoad
        {
            get { return this._MinLoad; }
            set
            {
                SetValue("MinLoad", value);
                this._MinLoad = value;
            }
        }

        private Nullable<int> _NodeID;
        /// <summary>
        /// The NodeID key joins CPUIndex to form the identity, so NodeID alone does not pick out a
        /// single row here, as it does not in CPULoad either.
        /// </summary>
        [ValteMex.InformationService.Linq.PropertyAttribute("NodeID", Key = true)]
        public Nullable<int> NodeID
        {
            get { return this._NodeID; }
            set
            {
                SetValue("NodeID", value);
                this._NodeID = value;
            }
        }

        /// <summary>
        /// Its name marks the value as UTC, but the setter stores whatever DateTime it gets,
        /// without checking or converting its Kind.
        /// </summary>
        private Nullable<DateTime> _TimeStampUTC;
        [ValteMex.InformationService.Linq.PropertyAttribute("TimeStampUTC")]
        public Nullable<DateTime> TimeStampUTC
        {
            get { return this._TimeStampUTC; }
            set
            {
                SetValue("TimeStampUTC", value);
                this._TimeStampUTC = value;
            }
        }

        [ValteMex.InformationService.Linq.PropertyAttribute("Node", NavigationProperty = true)]
        public Nodes Node { get; set; }

        private List<object> _Node;

        [ValteMex.InformationService.Linq.PropertyAttribute("AssociatedNode", NavigationPropertyCollection = true)]
        public List<Nodes> AssociatedNode
        {
            get
            {
                List<Nodes> casted_item = base.CastCollection<Nodes>(this._Node);
                if ((casted_item != null))
                {
                    return casted_item.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Works like CPULoad.GetNode but filters on the CPUMultiLoadHistory navigation. It
        /// replaces the _Node cache on each call.
        /// </summary>
        public List<Nodes> GetNode(SwisContext ctx)
        {
            if ((ctx == null))
            {
                throw new global::System.ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException("Uri");
            }
            // Keeps the Nodes whose CPUMultiLoadHistory Uri equals this entity's Uri and
            // materializes them at once with ToList.
            List<Nodes> instance = ctx.Entity<Nodes>().Where(p => p.CPUMultiLoadHistory.Uri == this.Uri).ToList();
            this._Node = base.CastCollection<object>(instance);
            return instance;
        }


        public static CPUMultiLoad Create(SwisContext db, CPUMultiLoad entityToCreate)
        {
            return SwisEntity.Create(db, "Orion.CPUMultiLoad", entityToCreate);
        }

        public CPUMultiLoad Create(SwisContext db)
        {
            return SwisEntity.Create(db, "Orion.CPUMultiLoad", this);
        }

        public static CPUMultiLoad Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<CPUMultiLoad>(db, Uri);
        }

        public CPUMultiLoad Read(SwisContext db)
        {
            return SwisEntity.Read<CPUMultiLoad>(db, this.Uri);
        }

        public static void Update(SwisContext db, CPUMultiLoad entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, CPUMultiLoad entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// The CPUMultiLoad[] reaches SwisEntity.BulkDelete as object[] through array covariance.
        /// No null or empty check is made here before the call.
        /// </summary>
        public static void BulkDelete(SwisContext db, CPUMultiLoad[] entitiesToDelete)
        {
            SwisContext by = db;
            object[] entitiesToDelete2 = entitiesToDelete;
            SwisEntity.BulkDelete(by, entitiesToDelete2);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
