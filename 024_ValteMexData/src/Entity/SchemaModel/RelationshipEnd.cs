/*
 * Represents one end, source or target, of a relationship in two layers: the nested Internal class
 * holds the values parsed from a source or target XML element, and the outer RelationshipEnd wraps
 * it under a Relationship parent. Read checks the element, collects cardinality, flags, metadata
 * and primary key mappings, and may append an InstanceSiteId mapping. After wrapping, Resolve must
 * run against a ResolveContext. It binds EntityType from the schema by name and settles
 * Cardinality, falling back to defaults derived from the relationship's base type when none was
 * given. Most other properties pass straight through to the internal element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using ValteMex.Data.Entity.Mapping;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class RelationshipEnd : SchemaElement, IRelationshipEnd
    {
        /// <summary>
        /// Stays null until Resolve finds the entity type by name. It is still null after Resolve
        /// when the lookup fails for a source end or for a target end of an optional relationship.
        /// </summary>
        private EntityType _entityType;
        /// <summary>
        /// Holds the explicit cardinality from construction; otherwise it keeps the enum's default
        /// value until Resolve assigns a base-type default.
        /// </summary>
        private Cardinality _cardinality;
        private SchemaElementDictionary<PrimaryKeyMappingElement> _primaryKeyMappings;
        /// <summary>
        /// Case-insensitive names of the attributes that Read parses itself. The set is handed to
        /// MetadataCollection.ReadMetadataAttributes as the attributes to leave out.
        /// </summary>
        private static readonly HashSet<string> notMetadataAttributes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "entity",
            "propertyName",
            "cardinality",
            "displayName",
            "groupBy",
            "filterBy"
        };

        internal RelationshipEnd(Relationship parent, Internal internalElement)
            : base(parent, internalElement)
        {
            // This could be null, if we ignore it so more will be resolved later
            if(InternalRelationshipEnd.Cardinality != null)
            {
                // Copying now lets Cardinality report an explicit value before Resolve runs;
                // Resolve assigns the same value again.
                _cardinality = InternalRelationshipEnd.Cardinality.Value;
            }
        }

        IRelationship IRelationshipEnd.Relationship { get { return Relationship; } }
        /// <summary>
        /// Uses as, so this yields null when the parent is not a Relationship; Resolve casts Parent
        /// directly and depends on it being one.
        /// </summary>
        public Relationship Relationship { get { return this.Parent as Relationship; } }

        public string PropertyName { get { return InternalRelationshipEnd.PropertyName; } }

        public string PropertyDisplayName { get { return InternalRelationshipEnd.PropertyDisplayName; } }

        public bool GroupBy { get { return InternalRelationshipEnd.GroupBy; } }

        public bool FilterBy { get { return InternalRelationshipEnd.FilterBy; } }

        public EndType EndType { get { return InternalRelationshipEnd.EndType; } }

        public Cardinality Cardinality
        {
            get { return _cardinality; }
        }

        IEntityType IRelationshipEnd.EntityType { get { return EntityType; } }
        public EntityType EntityType
        {
            get { return _entityType; }
        }

        public string EntityTypeName { get { return InternalRelationshipEnd.EntityTypeName; } }

        ISchemaElementLookup<IPrimaryKeyMappingElement> IRelationshipEnd.PrimaryKeyMappings { get { return PrimaryKeyMappings; } }
        public ISchemaElementDictionary<PrimaryKeyMappingElement> PrimaryKeyMappings
        {
            get
            {
                // Built on first access and then reused. Each internal mapping is wrapped with
                // this end as its parent, so Resolve and later callers see the same outer mapping
                // objects.
                if (_primaryKeyMappings == null)
                {
                    _primaryKeyMappings = new SchemaElementDictionary<PrimaryKeyMappingElement>(InternalRelationshipEnd.PrimaryKeyMappings.Select(k => k.GetOuterSchemaElement(this)));
                }
                return _primaryKeyMappings;
            }
        }

        public IMap<string,IMetadata> Metadata { get { return InternalRelationshipEnd.Metadata; } }

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            // The cast makes overload resolution pick the visitor's Visit that takes a
            // SchemaElement, whereas the non-generic Accept passes this typed as RelationshipEnd.
            return visitor.Visit((SchemaElement)this);
        }

        internal override void Resolve(ResolveContext context)
        {
            // A missing entity type is handled differently for each end. A source end records an
            // UnknownType error and carries on, while a target end throws unless the relationship
            // is optional.
            if (EndType == EndType.Source)
            {
                if (!context.Schema.GetEntity(EntityTypeName, out var type))
                    context.AddError(ErrorCode.UnknownType, SchemaErrorSeverity.Error, Errors.UnknownType(EntityTypeName));
                // On a failed lookup, GetEntity's final alias-dictionary lookup sets type to null,
                // so EntityType is null after the error. Source ends never resolve their primary
                // key mappings in this method.
                _entityType = type;
            }
            else if (!context.Schema.GetEntity(EntityTypeName, out _entityType))
            {
                if (!Relationship.InternalRelationshipElement.IsOptional)
                {
                    // For example, an unknown target type Foo on relationship R gives
                    // "Relationship R references unknown target entity type Foo.", with the end
                    // type lower-cased.
                    throw new EntitySchemaException(string.Format("Relationship {0} references unknown {1} entity type {2}.", Parent.Identity, EndType.ToString().ToLower(), EntityTypeName));
                }
                // This indicates that the destination type from a generalization is not present in the schema.
                // We could trim this element or fail the schema load here.
                // For now we are leaving as is.
            }
            else
            {
                // Only reached for a target end whose entity type was found, so target mappings
                // are resolved only once their entity is bound.
                PrimaryKeyMappings.ForEach(fk => fk.Resolve(context));
            }

            var explicitCardinality = InternalRelationshipEnd.Cardinality;
            if (explicitCardinality != null)
            {
                // An explicit cardinality always wins, and returning here skips the base-type
                // defaults below.
                _cardinality = explicitCardinality.Value;
                return;
            }

            // Use default values for the cardinality if not specified
            var relationship = ((Relationship)Parent);
            var baseType = relationship.BaseTypeName;
            // Base type names compare case-insensitively. Hosting, Containment and Reliance give
            // the same result: One at the source and ZeroToMany at the target.
            if (baseType.Equals(RelationshipNames.Hosting, StringComparison.OrdinalIgnoreCase))
            {
                _cardinality = InternalRelationshipEnd.EndType == EndType.Source
                                   ? Cardinality.One
                                   : Cardinality.ZeroToMany;
            }
            else if (baseType.Equals(RelationshipNames.Reference, StringComparison.OrdinalIgnoreCase))
            {
                // For Reference, the source end is ZeroOrOne only when the relationship's target
                // end has no primary key mappings. If the target maps Id (plus any InstanceSiteId
                // that Read appended), the source becomes ZeroToMany. The target end is ZeroToMany
                // in every case.
                _cardinality =
                    InternalRelationshipEnd.EndType == EndType.Source &&
                    !relationship.Target.PrimaryKeyMappings.Any()
                        ? Cardinality.ZeroOrOne
                        : Cardinality.ZeroToMany;
            }
            else if (baseType.Equals(RelationshipNames.Containment, StringComparison.OrdinalIgnoreCase))
            {
                _cardinality = InternalRelationshipEnd.EndType == EndType.Source
                                   ? Cardinality.One
                                   : Cardinality.ZeroToMany;
            }
            else if (baseType.Equals(RelationshipNames.Reliance, StringComparison.OrdinalIgnoreCase))
            {
                _cardinality = InternalRelationshipEnd.EndType == EndType.Source
                                   ? Cardinality.One
                                   : Cardinality.ZeroToMany;
            }
            else
            {
                // Any other base type records InvalidBaseTypeName and leaves _cardinality at its
                // current value.
                context.AddError(ErrorCode.InvalidBaseTypeName, SchemaErrorSeverity.Error, Errors.UnknownType(baseType));
            }
        }

        #region Internal

        /// <summary>
        /// Casts the base InternalElement, so this end must have been created from a
        /// RelationshipEnd.Internal.
        /// </summary>
        internal Internal InternalRelationshipEnd { get { return (Internal)InternalElement; } }

        /// <summary>
        /// Parsed form of an end with read-only fields and no parent; GetOuterSchemaElement wraps
        /// it in a RelationshipEnd.
        /// </summary>
        internal class Internal : Internal<RelationshipEnd>
        {
            private readonly EndType _endType;
            private readonly string _entityTypeName;
            private readonly string _propertyName, _propertyDisplayName;
            private readonly SchemaElementListInternal<PrimaryKeyMappingElement.Internal> _primaryKeyMappings;
            private readonly Cardinality? _cardinality;
            private readonly bool _groupBy, _filterBy;
            private readonly MetadataCollection _metaData;

            internal Internal(EndType endType,
                              string entityTypeName,
                              string propertyName,
                              string propertyDisplayName,
                              IEnumerable<PrimaryKeyMappingElement.Internal> primaryKeyMappings,
                              Cardinality? cardinality,
                              bool groupBy = false,
                              bool filterBy = false,
                              MetadataCollection metaData = null)
            {
                _endType = endType;
                // Entity type and property names go through StringTable.Get, but the display name
                // is stored as given.
                _entityTypeName = StringTable.Get(entityTypeName);
                _propertyName = StringTable.Get(propertyName);
                _propertyDisplayName = propertyDisplayName;
                _primaryKeyMappings = new SchemaElementListInternal<PrimaryKeyMappingElement.Internal>(primaryKeyMappings);
                _cardinality = cardinality;
                _groupBy = groupBy;
                _filterBy = filterBy;
                // A null metaData becomes an empty collection, so Metadata never returns null.
                _metaData = metaData ?? new MetadataCollection();
            }

            public SchemaElementListInternal<PrimaryKeyMappingElement.Internal> PrimaryKeyMappings { get { return _primaryKeyMappings; } }

            public EndType EndType { get { return _endType; } }

            public string EntityTypeName { get { return _entityTypeName; } }

            public string PropertyName { get { return _propertyName; } }

            public string PropertyDisplayName { get { return _propertyDisplayName; } }

            public Cardinality? Cardinality { get { return _cardinality; } }

            public bool GroupBy { get { return _groupBy; } }

            public bool FilterBy { get { return _filterBy; } }

            internal MetadataCollection Metadata { get { return _metaData; } }

            internal override RelationshipEnd GetOuterSchemaElement(SchemaElement parent)
            {
                // The parent must be a Relationship; the cast throws InvalidCastException
                // otherwise.
                return new RelationshipEnd((Relationship)parent, this);
            }

            /// <summary>
            /// Returns null, after reporting, when the element is named neither source nor target
            /// (ignoring case) or lacks entity or propertyName. Other problems are reported but
            /// still produce an end.
            /// </summary>
            internal static Internal Read(ParserContext context, XElement element, bool injectInstanceSiteId = true)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                // Get the end type
                EndType endType;
                if ("source".Equals(element.Name.LocalName, StringComparison.OrdinalIgnoreCase))
                    endType = EndType.Source;
                else if ("target".Equals(element.Name.LocalName, StringComparison.OrdinalIgnoreCase))
                    endType = EndType.Target;
                else
                {
                    context.AddError(ErrorCode.UnexpectedXmlElement, SchemaErrorSeverity.Warning, element, string.Format("Unknown relationship end type '{0}'", element.Name.LocalName));
                    return null;
                }

                // Read the required attributes
                var entity = element.ExplicitAttribute("entity");
                // Both required attributes are checked before returning, so a single pass reports
                // each missing one.
                if (entity == null)
                    context.MissingAttribute(element, "entity");
                var propertyName = element.ExplicitAttribute("propertyName");
                if (propertyName == null)
                    context.MissingAttribute(element, "propertyName");
                if (entity == null || propertyName == null)
                    return null;

                string cardinalityString = element.ExplicitAttribute("cardinality");
                Cardinality? cardinality = null;
                // An unparsable value reports an error but leaves cardinality null, so Resolve
                // later applies the base-type default.
                if (cardinalityString != null)
                {
                    Cardinality parsed;
                    if (CardinalityExtensions.TryParseCardinality(cardinalityString, out parsed))
                        cardinality = parsed;
                    else
                        context.AddError(ErrorCode.InvalidRelationshipEndCardinality, SchemaErrorSeverity.Error, element, string.Format("Invalid relationship end cardinality '{0}'", cardinalityString));
                }

                string propertyDisplayName = element.Attribute("displayName", null);
                bool groupBy = element.GetBool("groupBy", false);
                bool filterBy = element.GetBool("filterBy", false);

                var metadata = new MetadataCollection();
                MetadataCollection.ReadMetadataAttributes(element, metadata, notMetadataAttributes);

                var primaryKeyMappings = element.GetElements("primaryKeyMapping")
                                                .Select(e => PrimaryKeyMappingElement.Internal.Read(context, e))
                                                .ToList();

                // A source end with no mappings is still built after this error.
                if (endType == EndType.Source && primaryKeyMappings.Count == 0)
                    context.AddError(ErrorCode.MissingElement, SchemaErrorSeverity.Error, element, "No primary key mappings specified on the source element of the relationship");

                // When injection is on and at least one mapping exists, an InstanceSiteId mapping
                // is appended unless one already exists under any casing. For example, [Id]
                // becomes [Id, InstanceSiteId], [Id, instancesiteid] is unchanged, and an empty
                // list stays empty.
                if (injectInstanceSiteId && primaryKeyMappings.Count > 0)
                {
                    if (!primaryKeyMappings.Any(k => "InstanceSiteId".Equals(k.PrimaryKeyName, StringComparison.OrdinalIgnoreCase)))
                    {
                        primaryKeyMappings.Add(new PrimaryKeyMappingElement.Internal("InstanceSiteId", "InstanceSiteId", true));
                    }
                }

                return SchemaElementInternalFactory.RelationshipEnd(endType, entity, propertyName, propertyDisplayName, primaryKeyMappings, cardinality, groupBy, filterBy, metadata);
            }
        }

        #endregion
    }
}
