using System;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    /// <summary>
    /// This object represents a conceptual property (PropertyRef itself is not aware of the conceptual vs. storage awareness).
    /// 
    /// PropertyRef is a simple class that contains:
    ///     1. Reference to parent EntityRef
    ///     2. Conceptual Property Name
    ///     3. Conceptual Property Alias (usually same as name)
    ///     4. Property
    /// 
    /// </summary>
    internal class PropertyRef : IPropertyReference
    {
        /// <summary>
        /// Parent may be null, e.g. in projections; Identity then throws.
        /// </summary>
        private EntityRef parent;

        private IProperty property;

        private readonly string fullName;

        /// <summary>
        /// This is a fully qualified filter alias that can be used in providers. 
        /// It takes the PropertyReference (the managedComputer in Node.managedComputer) and
        /// returns the filter alias.
        /// 
        /// For example, on STATUS property in Node it would return Node.status
        /// 
        /// Set to FullName property of PropertyRef by default.
        /// </summary>
        private string alias;

        private string outputName;

        private readonly PropertyRefKind kind;


        /// <summary>
        /// this describes what the ordinal is for this property. 
        /// </summary>
        private int ordinal = -1;

        /// <summary>
        /// This is the reference to the storage property ref. 
        /// If Storage is set, then the ordinal is set on that ref, and NOT on this ref.
        /// </summary>
        private PropertyRef storagePropertyRef;

        private TypeInformation type = TypeInformation.Void;

        protected PropertyRef(PropertyRefKind kind)
        {
            this.kind = kind;
        }

        /// <summary>
        /// Constructs a new <see cref="T:PropertyRef" />.
        /// </summary>
        /// <param name="parent">The <see cref="T:EntityRef" /> to which this member belongs.  This value can
        ///                     be null in cases where the property reference doesn't have a parent yet (e.g. in projections)</param>
        /// <param name="property">The <see cref="T:IProperty" /> property being referenced.</param>
        /// <param name="fullName">The alias path for this member (e.g. 'Order.Details.Price' is the alias path to Price.</param>
        /// <param name="kind">The kind property reference</param>
        protected PropertyRef(EntityRef parent, IProperty property, string fullName, PropertyRefKind kind) : this(parent, property, fullName, TypeInformation.Void)
        {
            this.kind = kind;
        }

        /// <summary>
        /// Constructs a new <see cref="T:PropertyRef" />.
        /// </summary>
        /// <param name="parent">The <see cref="T:EntityRef" /> to which this member belongs.  This value can
        ///                     be null in cases where the property reference doesn't have a parent yet (e.g. in projections)</param>
        /// <param name="property">The <see cref="T:IProperty" /> property being referenced.</param>
        /// <param name="fullName">The alias path for this member (e.g. 'Order.Details.Price' is the alias path to Price.</param>
        public PropertyRef(EntityRef parent, IProperty property, string fullName) : this(parent, property, fullName, TypeInformation.Void)
        {
        }

        public PropertyRef(EntityRef parent, IProperty property, string fullName, TypeInformation type)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }
            if (fullName == null)
            {
                throw new ArgumentNullException(nameof(fullName));
            }
            this.property = property;
            this.fullName = fullName;
            // Alias starts equal to fullName and may be overwritten later.
            this.alias = fullName;
            this.type = type;
            this.parent = parent;
        }

        /// <summary>
        /// Gets the property definition for this <see cref="T:PropertyRef" />.
        /// </summary>
        /// 
        /// <value>
        /// The property definition for this <see cref="T:PropertyRef" />.
        /// </value>
        public virtual IProperty Property
        {
            get { return property; }

            protected set { property = value; }
        }

        /// <summary>
        /// This is a fully qualified name of this ref's parent alias.
        /// 
        /// IMPORTANT:
        /// Do NOT confuse this with the FullName property that is in StorageRef.
        /// 
        /// In the StorageRef this is a fully resolved storage path 
        /// (like ManagedEntity.GI1.UCE_gui), and not a conceptual path 
        /// (like node.uniqueEntityInstance or node.unqiueEntityInstance.SubField)
        /// 
        /// </summary>
        public virtual string FullName
        {
            get
            {
                return fullName;
            }
        }

        /// <summary>
        /// The identity is specified in the format:
        /// parentAlias.OutputName e.g. Node_0.status
        /// </summary>
        public virtual string Identity
        {
            get
            {
                if (Parent == null)
                {
                    throw new InvalidOperationException("Parent is not set");
                }
                // Example: parent alias "Node_0" and output name "status" give "Node_0.status". An
                // unset OutputName gives a trailing dot.
                return Parent.Alias + "." + OutputName;
            }
        }


        /// <summary>
        /// Ordinal of this property in the projection.  This property is set while doing the initial
        /// processing / flattening of the query.
        /// </summary>
        public virtual int Ordinal
        {
            // When a storage ref is set, the ordinal lives only on it; reads and writes both
            // forward there, so the local field stays stale.
            get { return storagePropertyRef != null ? storagePropertyRef.Ordinal : ordinal; }

            set 
            {
                if (storagePropertyRef != null)
                {
                    storagePropertyRef.Ordinal = value;
                }
                else
                {
                    ordinal = value;
                }

            }
        }

        /// <summary>
        /// This alias is a "deterministic" alias that uniquely identifies the location of the property.
        /// 
        /// It defaults to the FullName of the entity but can be set in the TransSql Compiler.
        /// </summary>
        public virtual string Alias
        {
            get { return alias; }

            set { alias = value; }
        }

        /// <summary>
        /// Parent of this property reference (note that because we can have things 
        /// like subQueries as a parent this is NOT always an EntitySetRef)
        /// </summary>
        IEntityReference IPropertyReference.Parent
        {
            get { return this.Parent; }
        }
        
        /// <summary>
        /// This will be null for projections, etc.
        /// </summary>
        public virtual EntityRef Parent
        {
            get { return parent; }
            internal set { parent = value; }
        }

        /// <summary>
        /// This is used to determine the type of this property ref during evaluation phase.
        /// It is getting deprecated in favor of a comprehensive type system and 
        /// the type will eventually be inferred by the nodes in the tree.
        /// </summary>
        public virtual TypeInformation ConceptualPropertyType
        {
            get
            {
                // Void means not yet known: the type is worked out from the property's type name
                // on first read and cached. A property whose type maps to Void is looked up again
                // on each read.
                if (type == TypeInformation.Void && property != null)
                {
                    type = Utility.TypeHelper.GetDataType(property.TypeName);
                }
                return type;
            }
            set
            {
                type = value;
            }
        }

        /// <summary>
        /// Gets the type of the conceptual property.
        /// </summary>
        /// <value>The type.</value>
        public TypeInformation Type
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return ConceptualPropertyType;
            }
        }

        /// <summary>
        /// Gets the property reference kind.
        /// </summary>
        /// <value>The kind.</value>
        public PropertyRefKind Kind
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return kind; }
        }

        /// <summary>
        /// This points to the storage refernce in the storage model. It could remain null 
        /// if storage = conceptual
        /// </summary>
        public virtual PropertyRef Storage
        {
            get { return storagePropertyRef; }
            set { storagePropertyRef = value; }
        }

        /// <summary>
        /// This is the name that is going to be output in the RowEntityType.  This allows us to have 
        /// "fake" columns, like a "*" (will return all the columns) as well as SpatialResult columns
        /// which will output a whole Geography column, but will percolate the individual properties 
        /// up the ouput list to be filled in later entities.
        /// </summary>
        public virtual string OutputName
        {
            get { return outputName; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    // Empty strings are rejected too, not only null.
                    throw new ArgumentException("OutputName cannot be null");
                }
                outputName = value;
            }
        }
        /// <summary>
        /// ToString override, used for debugging purposes.
        /// </summary>
        public override string ToString()
        {
            // Throws when Parent is not set, because Identity does.
            return string.Format("PropertyRef/{0}", Identity);
        }
    }
}
