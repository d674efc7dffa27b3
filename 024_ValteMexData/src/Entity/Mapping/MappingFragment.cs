/*
 * Models one mapping fragment: the link between a mapping and one storage entity, holding
 * property, argument and key mappings, entity type conditions, a join type and the optional and
 * transient flags. The nested Internal class holds the read-only parsed data and is built either
 * from XML by Read or directly by its constructors. The outer MappingFragment wraps that data
 * under a parent element and turns each internal child into an outer child, with this fragment as
 * its parent, the first time that child collection is read. Resolve looks up the storage entity by
 * name, then resolves the child mappings, which read that entity, and finally reports storage
 * entity arguments that no argument mapping targets.
 */
namespace ValteMex.Data.Entity.Mapping
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using ValteMex.Data.Entity.SchemaModel;
    using ValteMex.Data.Utility;

    /// <summary>
    /// Enumerating a fragment yields its property mappings, the same objects the Mappings lookup
    /// holds.
    /// </summary>
    internal class MappingFragment : SchemaElement, IMappingFragment, IEnumerable<PropertyMapping>
    {
        IStorageElement IMappingFragment.StorageEntityType
        {
            get { return this.StorageEntityType; }
        }

        public JoinType JoinType
        {
            get { return this.InternalMappingFragment.JoinType; }
        }

        public bool Optional
        {
            get { return this.InternalMappingFragment.Optional; }
        }

        public bool Transient
        {
            get { return this.InternalMappingFragment.Transient; }
        }

        ISchemaElementLookup<IKeyMapping> IMappingFragment.KeyMappings
        {
            get { return this.KeyMappings; }
        }

        /// <summary>
        /// Built on first read by wrapping each internal key mapping with this fragment as parent,
        /// then cached, so every later read and Resolve see the same KeyMapping objects and any
        /// state Resolve sets on them.
        /// </summary>
        public ISchemaElementLookup<KeyMapping> KeyMappings
        {
            get
            {
                if (_keyMappings == null)
                {
                    _keyMappings = new SchemaElementDictionary<KeyMapping>(InternalMappingFragment.KeyMappings.Select(m => m.GetOuterSchemaElement(this)));
                }
                return _keyMappings;
            }
        }

        ISchemaElementLookup<KeyMapping> _keyMappings;

        /// <summary>
        /// Set only by Resolve, through the out argument of the schema lookup; before Resolve runs
        /// it is null.
        /// </summary>
        public StorageElement StorageEntityType
        {
            get { return _sdmEntity; }
        }

        StorageElement _sdmEntity;

        /// <summary>
        /// Comes from the identity of the internal element, which Read fills from the storage
        /// attribute.
        /// </summary>
        public string StorageEntityName
        {
            get { return this.InternalMappingFragment.Identity; }
        }

        IEnumerable<IEntityTypeConditionElement> IMappingFragment.EntityTypeConditions
        {
            get { return this.EntityTypeConditions; }
        }

        /// <summary>
        /// Wrapped on first read and cached like KeyMappings; ToArray wraps every condition at once
        /// instead of on each enumeration.
        /// </summary>
        public SchemaElementList<EntityTypeConditionElement> EntityTypeConditions
        {
            get
            {
                if (_entityTypeConditions == null)
                {
                    _entityTypeConditions = new SchemaElementList<EntityTypeConditionElement>(InternalMappingFragment.Conditions.Select(c => c.GetOuterSchemaElement(this)).ToArray());
                }
                return _entityTypeConditions;
            }
        }

        SchemaElementList<EntityTypeConditionElement> _entityTypeConditions;

        /// <summary>
        /// Takes the parsed Internal element; children are wrapped later, on first access to their
        /// collection properties, not here.
        /// </summary>
        internal MappingFragment(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        ISchemaElementLookup<IPropertyMapping> IMappingFragment.Mappings
        {
            get { return this.Mappings; }
        }

        /// <summary>
        /// Keyed lookup of property mappings, built and cached on first read like KeyMappings.
        /// </summary>
        public ISchemaElementLookup<PropertyMapping> Mappings
        {
            get
            {
                if (_mappings == null)
                {
                    _mappings = new SchemaElementDictionary<PropertyMapping>(InternalMappingFragment.PropertyMappings.Select(m => m.GetOuterSchemaElement(this)));
                }
                return _mappings;
            }
        }

        ISchemaElementLookup<PropertyMapping> _mappings;

        ISchemaElementLookup<IArgumentMapping> IMappingFragment.ArgumentMappings
        {
            get { return this.ArgumentMappings; }
        }

        /// <summary>
        /// Keyed lookup of argument mappings, built and cached on first read; Resolve reads its
        /// Destination values to find unmapped storage arguments.
        /// </summary>
        public ISchemaElementLookup<ArgumentMapping> ArgumentMappings
        {
            get
            {
                if (_arguments == null)
                {
                    _arguments = new SchemaElementDictionary<ArgumentMapping>(InternalMappingFragment.ArgumentMappings.Select(m => m.GetOuterSchemaElement(this)));
                }
                return _arguments;
            }
        }

        ISchemaElementLookup<ArgumentMapping> _arguments;

        IEnumerator<PropertyMapping> IEnumerable<PropertyMapping>.GetEnumerator()
        {
            return this.Mappings.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator forwards to the generic one, so both walk Mappings.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<PropertyMapping>)this).GetEnumerator();
        }

        /// <summary>
        /// The storage entity lookup comes first because PropertyMapping.Resolve reads
        /// StorageEntityType to check each column; when the lookup fails, one error is recorded and
        /// no child is resolved.
        /// </summary>
        internal override void Resolve(ResolveContext context)
        {
            if (!context.Schema.GetStorageEntity(this.StorageEntityName, out _sdmEntity))
            {
                string message = string.Format("Storage entity '{0}' not found", this.StorageEntityName);
                context.AddError(ErrorCode.UnknownType, SchemaErrorSeverity.Error, this.SourceFile, this.LineNumber, this.LinePosition, message);
            }
            else
            {
                // Children are resolved in this order: property, argument, then key mappings; the
                // argument check below reads ArgumentMappings only after they are resolved.
                this.Mappings.ForEach(item => item.Resolve(context));
                this.ArgumentMappings.ForEach(item => item.Resolve(context));
                this.KeyMappings.ForEach(item => item.Resolve(context));
                // A storage entity with no arguments needs no argument mappings, so the check ends
                // here.
                if (_sdmEntity == null || _sdmEntity.Arguments.Count <= 0)
                {
                    return;
                }

                // Collects the names of storage entity arguments that match no Destination of any
                // argument mapping; for arguments a, b and c with destinations a and c, the result
                // is b.
                var missingSEntityArgs = _sdmEntity.Arguments.Arguments.Where(
                                                 SEntityArg =>
                                                 !ArgumentMappings.Select(mappedArg => mappedArg.Destination).Contains(
                                                     SEntityArg.Name)).Select(SEntityArg => SEntityArg.Name);
                if (!missingSEntityArgs.Any())
                {
                    return;
                }

                // Joins the names with commas, so missing b and d give b,d; Aggregate without a
                // seed needs at least one item, which the Any check above ensures.
                string args = missingSEntityArgs.Aggregate((first, second) => first + "," + second);
                string message = string.Format(
                    "Storage entity {0}'s arguments are not mapped: {1}",
                    this.StorageEntityName,
                    args);
                context.AddError(
                    ErrorCode.UnknownType,
                    SchemaErrorSeverity.Error,
                    this.SourceFile,
                    this.LineNumber,
                    this.LinePosition,
                    message);
            }
        }

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Casts the element passed to the constructor; the only constructor of this class takes an
        /// Internal.
        /// </summary>
        internal Internal InternalMappingFragment
        {
            get { return (Internal)this.InternalElement; }
        }

        /// <summary>
        /// Holds the parsed, read-only data of a fragment; its identity is the storage entity name.
        /// </summary>
        internal class Internal : Internal<MappingFragment>
        {
            private readonly SchemaElementListInternal<EntityTypeConditionElement.Internal> _conditions;
            private readonly SchemaElementListInternal<PropertyMapping.Internal> _propertyMappings;
            private readonly SchemaElementListInternal<ArgumentMapping.Internal> _argumentMappings;
            private readonly SchemaElementListInternal<KeyMapping.Internal> _keyMappings;
            private readonly JoinType _joinType;
            private readonly bool _optional;
            private readonly bool _transient;

            /// <summary>
            /// Shorter form with no key mappings and no source position.
            /// </summary>
            internal Internal(
                string storageName,
                IEnumerable<PropertyMapping.Internal> propertyMappings,
                IEnumerable<ArgumentMapping.Internal> argumentMappings,
                IEnumerable<EntityTypeConditionElement.Internal> conditions,
                JoinType joinType = JoinType.Inner,
                bool optional = false,
                bool transient = false)
                : this(storageName, propertyMappings, argumentMappings, conditions, null, default(SourcePositionInfo), joinType, optional, transient)
            {
            }
            
            internal Internal(
                string storageName,
                IEnumerable<PropertyMapping.Internal> propertyMappings,
                IEnumerable<ArgumentMapping.Internal> argumentMappings,
                IEnumerable<EntityTypeConditionElement.Internal> conditions,
                IEnumerable<KeyMapping.Internal> keyMappings,
                SourcePositionInfo sourcePosition,
                JoinType joinType = JoinType.Inner,
                bool optional = false,
                bool transient = false)
                : base(storageName, null, null, sourcePosition)
            {
                _propertyMappings = new SchemaElementListInternal<PropertyMapping.Internal>(propertyMappings);
                _argumentMappings = new SchemaElementListInternal<ArgumentMapping.Internal>(argumentMappings);
                _conditions = new SchemaElementListInternal<EntityTypeConditionElement.Internal>(conditions);
                // Null key mappings, as passed by the shorter constructor, become an empty list,
                // so KeyMappings never returns null.
                _keyMappings = new SchemaElementListInternal<KeyMapping.Internal>(keyMappings
                    ?? Enumerable.Empty<KeyMapping.Internal>());
                _joinType = joinType;
                _optional = optional;
                _transient = transient;
            }

            public SchemaElementListInternal<EntityTypeConditionElement.Internal> Conditions
            {
                get { return _conditions; }
            }

            public SchemaElementListInternal<PropertyMapping.Internal> PropertyMappings
            {
                get { return _propertyMappings; }
            }

            public SchemaElementListInternal<ArgumentMapping.Internal> ArgumentMappings
            {
                get { return _argumentMappings; }
            }

            public SchemaElementListInternal<KeyMapping.Internal> KeyMappings
            {
                get { return _keyMappings; }
            }

            public JoinType JoinType
            {
                get { return _joinType; }
            }

            public bool Optional
            {
                get { return _optional; }
            }

            public bool Transient
            {
                get { return _transient; }
            }

            /// <summary>
            /// Each call returns a new MappingFragment under the given parent, all wrapping this
            /// same internal element.
            /// </summary>
            internal override MappingFragment GetOuterSchemaElement(SchemaElement parent)
            {
                return new MappingFragment(parent, this);
            }

            /// <summary>
            /// Reads a mappingFragment XML element. A missing storage attribute or an unparsable
            /// joinType is reported to the context, but reading goes on, so the rest of the
            /// element's problems are still collected.
            /// </summary>
            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                string storage = element.ExplicitAttribute("storage");

                if (storage == null)
                {
                    context.MissingAttribute(element, "storage");
                }

                // joinType defaults to inner when the attribute is absent; TryParse here ignores
                // case, so Inner, INNER and inner all parse to the same value.
                string joinTypeValue = element.ExplicitAttribute("joinType", "inner");
                JoinType joinType;
                if (!Enum.TryParse(joinTypeValue, true, out joinType))
                {
                    context.AddError(
                        ErrorCode.InvalidAttributeValue,
                        SchemaErrorSeverity.Error,
                        element,
                        string.Format("'{0} is an invalid value for joinType", joinTypeValue));
                }

                bool optional = element.GetBool("optional", false);
                bool transient = element.GetBool("transient", false);

                // Child elements are read through LINQ Select, so each child's Read runs when its
                // sequence is enumerated, not at this line.
                var propertyMappings = element.GetElements("propertyMapping").Select(p => Mapping.PropertyMapping.Internal.Read(context, p));
                var conditions = element.GetElements("entityTypeCondition").Select(c => EntityTypeConditionElement.Internal.Read(context, c));
                var argumentMappings = element.GetElements("argumentMapping").Select(a => Mapping.ArgumentMapping.Internal.Read(context, a));
                var keyMappings = element.GetElements("keyMapping").Select(a => Mapping.KeyMapping.Internal.Read(context, a));

                return new Internal(storage, propertyMappings, argumentMappings, conditions, keyMappings, new SourcePositionInfo(element), joinType, optional, transient);
            }

            /// <summary>
            /// Returns a copy carrying the new property mappings. The copy keeps this fragment's
            /// key mappings and source position.
            /// </summary>
            internal Internal Update(IEnumerable<PropertyMapping.Internal> newMappings)
                => new Internal(this.Identity, newMappings, _argumentMappings, _conditions, _keyMappings, _sourcePositionInfo, _joinType, _optional, _transient);
        }
    }
}
