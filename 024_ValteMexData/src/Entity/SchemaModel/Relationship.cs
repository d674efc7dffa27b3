/*
 * Models a named relationship between a source and a target entity type, from XML parsing through
 * schema validation. The nested Internal class is the parsed, immutable form: Read builds it from
 * a <relationship> element, and ProcessRelationship uses it on a ResolveDefinitionContext to
 * inject foreign-key properties or an association entity, plus navigation properties, into the
 * entities being defined. The outer Relationship wraps an Internal, builds its two ends on first
 * access, and in Resolve checks cardinality, hosting rules, metadata types and globalFiltering
 * against the resolved schema. Resolve must run before EnsureDefaultGlobalFiltering, because
 * GlobalFiltering stays null until Resolve assigns it.
 */
using ValteMex.Data.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Nearly every attribute is read straight from InternalRelationshipElement; only the two
    /// cached ends, the cached metadata, the association entity and the GlobalFiltering set are
    /// held here.
    /// </summary>
    internal class Relationship : SchemaType, IRelationship, IEntityWithFeatures
    {
        #region relationship attributes
        IRelationshipEnd IRelationship.Source { get { return Source; } }

        /// <summary>
        /// The end is created from the internal end on first read and then cached, so Resolve and
        /// every later caller work on the same RelationshipEnd instance.
        /// </summary>
        public RelationshipEnd Source
        {
            get
            {
                if (_source == null)
                    _source = InternalRelationshipElement.Source.GetOuterSchemaElement(this);
                return _source;
            }
        }
        private RelationshipEnd _source;

        IRelationshipEnd IRelationship.Target { get { return Target; } }

        /// <summary>
        /// Built and cached the same way as Source, so the Target.Resolve call in Resolve and the
        /// later reads of Target.EntityType use one instance.
        /// </summary>
        public RelationshipEnd Target
        {
            get
            {
                if (_target == null)
                    _target = InternalRelationshipElement.Target.GetOuterSchemaElement(this);
                return _target;
            }
        }
        private RelationshipEnd _target;

        /// <summary>
        /// The Internal constructor rejects a null or empty base type, and Read only passes one of
        /// the four names in ValidRelationshipBase, so the Equals call in Resolve has a value to
        /// compare.
        /// </summary>
        public string BaseTypeName { get { return InternalRelationshipElement.BaseType; } }

        IEntityType IRelationship.Entity { get { return this.Entity; } }

        /// <summary>
        /// Null until Resolve finds an entity whose identity matches this relationship's. It stays
        /// null for foreign-key relationships and when that entity is missing.
        /// </summary>
        public EntityType Entity
        {
            get
            {
                return _entity;
            }
        }
        private EntityType _entity;

        /// <summary>
        /// Unlike Source and Target, this creates a new outer element on every read instead of
        /// caching one.
        /// </summary>
        public IAccessControl AccessControl { get { return InternalRelationshipElement.AccessControl.GetOuterSchemaElement(this); } }
        public bool IsOptional { get { return InternalRelationshipElement.IsOptional; } }

        /// <summary>
        /// Flag to specify if the relationship needs to be exposed through the DAL
        /// </summary>
        /// <returns>True if this relationship needs to be exposed, False otherwise.</returns>
        public bool Federate { get { return InternalRelationshipElement.Federate; } }

        public IMap<string, IMetadata> Metadata => GetMetadata();
        private IMap<string, IMetadata> _metadata;

        /// <summary>
        /// Null before Resolve runs; Resolve replaces it with a new set each time it is called.
        /// </summary>
        public ISet<IEntityType> GlobalFiltering { get; private set; }

        public bool IsObsolete { get { return this.InternalRelationshipElement.IsObsolete; } }

        public string ObsolescenceReason { get { return this.InternalRelationshipElement.ObsolescenceReason; } }

        public bool IsInternal { get { return this.InternalRelationshipElement.IsInternal; ; } }

        public IEnumerable<string> Features { get { return InternalRelationshipElement.Features; } }

        /// <summary>
        /// Falls back to an empty MetadataCollection when the parsed element had none, so the
        /// foreach in Resolve never needs a null check. The result is cached after the first call.
        /// </summary>
        protected virtual IMap<string, IMetadata> GetMetadata()
        {
            if (_metadata == null)
            {
                _metadata = InternalRelationshipElement.Metadata ?? new MetadataCollection();
            }

            return _metadata;
        }
        #endregion

        /// <summary>
        /// The constructor only accepts a Relationship.Internal, so this cast holds for every
        /// instance built through it.
        /// </summary>
        internal Relationship.Internal InternalRelationshipElement { get { return (Relationship.Internal)this.InternalElement; } }

        public Relationship(SchemaElement parent, Relationship.Internal internalElement)
            : base(parent, internalElement)
        { }

        /// <summary>
        /// Ensures that bidirection relationships have the correct global filter set.
        /// This is set because schema authors may choose to not set the global filter on a bidirectional relationship,
        /// but they should have the same global filter behavior
        /// </summary>
        internal void EnsureDefaultGlobalFiltering()
        {
            // Adding to a hash set makes this a no-op when the target entity was already listed in
            // globalFiltering.
            this.GlobalFiltering.Add(this.Target.EntityType);
        }

        #region visitor pattern
        /// <summary>
        /// Double dispatch: the visitor's Relationship overload is picked because the static type
        /// of this is Relationship.
        /// </summary>
        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }
        #endregion

        #region Resolve
        /// <summary>
        /// Resolves both ends, works out whether the relationship is association-based, applies the
        /// hosting rules, types its metadata and builds GlobalFiltering. Problems are reported
        /// through context.AddError and never thrown.
        /// </summary>
        internal override void Resolve(ResolveContext context)
        {
            // The ends are resolved first because every check below reads their cardinality,
            // primary key mappings or entity type.
            Source.Resolve(context);

            Target.Resolve(context);

            //////////////////////////////////////////////
            // Determine Cardinality
            //////////////////////////////////////////////

            if (Target.PrimaryKeyMappings.Any())
            {
                // Primary key mappings on the target mean the relationship is backed by an association entity of the same name.
                if (!context.Schema.Entities.ContainsKey(Identity))
                {
                    // Reported when the target has primary key mappings but no entity named after
                    // the relationship exists, for example when ProcessRelationship returned
                    // early. _entity then stays null.
                    context.AddError(ErrorCode.UnknownType, SchemaErrorSeverity.Error, $"Relationship entity {Identity} not found in the schema");
                }
                else
                {
                    // ProcessRelationship injects the association entity under
                    // relationship.Identity, so it is normally found here under the same key.
                    _entity = context.Schema.Entities[Identity]; //this relationship will have all the props
                }
            }
            else if (!Source.Cardinality.AtMostOne()
                    && !Target.Cardinality.AtMostOne())
            {
                // Reached only without target primary key mappings. For example, source
                // cardinality many and target cardinality many fail here, while many and one pass.
                context.AddError(ErrorCode.InvalidRelationshipEndCardinality, SchemaErrorSeverity.Error, "Many-to-Many relationships not valid without an association table.");
            }

            // The comparison ignores case, so a base written as "system.hosting" also counts as
            // hosting.
            if (BaseTypeName.Equals("System.Hosting", StringComparison.OrdinalIgnoreCase))
            {
                //Hosting relationship must have the source end cardinality set to one.
                if (Source.Cardinality != Cardinality.One)
                {
                    var error = $"Relationship source end cardinality '{Source.Cardinality.SerializeCardinality()}' not valid for hosting relationships, only '1' is allowed.";
                    // This is an error but does not stop the hosting setup below, so
                    // HostRelationship is still assigned.
                    context.AddError(ErrorCode.InvalidRelationshipEndCardinality, SchemaErrorSeverity.Error, error);
                }

                // EntityType is only read when it is set, so an unresolved target end skips the
                // host assignment.
                if (Target.EntityType != null)
                {
                    // when a type is hosted by another type store it's hosting relationship to support computation of the NodeID.
                    Target.EntityType.HostRelationship = this;
                    // Types derived from the hosted type get the same HostRelationship, so every
                    // subtype reports the same host as its base.
                    foreach (var e in Target.EntityType.GetDerivedTypes(true))
                    {
                        e.HostRelationship = this;
                    }
                }
            }

            // Only keys that the schema registers for the Relationship target type are checked.
            // Other keys are left untouched and raise no error.
            foreach (var metadata in Metadata)
            {
                if (context.Schema.GetMetadataInfo(MetadataTargetType.Relationship, metadata.Key, out var info))
                {
                    // A conflict exists only when the entry already carries a type with a
                    // different identity. An untyped entry is simply given the registered one.
                    if (metadata.Type != null && metadata.Type.Identity != info.Identity)
                    {
                        string msg = $"{Identity}::{metadata.Key} {info.PropertyType} != {metadata.Type.PropertyType}";
                        context.AddError(ErrorCode.AlreadyDefined, SchemaErrorSeverity.Error, msg);
                    }

                    // The registered info replaces the previous type even after a conflict error,
                    // and the value is then checked against it.
                    metadata.Type = info;
                    info.ValidatePropertyValue(metadata.Value);
                }
            }

            // A null list counts as empty. Names not found in the schema are reported and dropped,
            // and repeated names collapse in the hash set. For example, "A, B, A, X" with only A
            // and B defined gives {A, B} and one error for X.
            this.GlobalFiltering = (this.InternalRelationshipElement.GlobalFiltering ?? Enumerable.Empty<string>())
                .Select(entity =>
                {
                    if (context.Schema.Entities.ContainsKey(entity))
                    {
                        return context.Schema.Entities[entity];
                    }

                    // The null returned here is removed by the Where below, so the set holds only
                    // known entities.
                    context.AddError(ErrorCode.MissingElement, SchemaErrorSeverity.Error, "Entity '" + entity + "' specified in 'globalFiltering' attribute is not found in the schema");
                    return null;
                })
                .Where(e => e != null)
                .Cast<IEntityType>()
                .ToHashSet();
        }
        #endregion

        #region internal class Internal
        /// <summary>
        /// The parsed, read-only form of a relationship. It holds names rather than resolved types,
        /// so it can be processed before the entities are resolved.
        /// </summary>
        internal class Internal : InternalSchemaType<Relationship>
        {
            /// <summary>
            /// Required arguments are checked first. An enabled access control on a target without
            /// primary key mappings throws, the same rule Read reports as a schema error.
            /// </summary>
            internal Internal(string typeName, string baseType, RelationshipEnd.Internal source, RelationshipEnd.Internal target, AccessControl.Internal accessControl, SourcePositionInfo sourcePositionInfo, string displayName, bool isOptional, bool federate, IMap<string, IMetadata> metaData, string obsolescenceReason = null, bool isInternal = false, IEnumerable<string> globalFiltering = null, IEnumerable<string> features = null)
                : base(typeName, displayName, null, sourcePositionInfo)
            {
                ArgumentCheck.NotNull(source, "source");
                ArgumentCheck.NotNull(target, "target");
                ArgumentCheck.NotNullOrEmpty(baseType, "baseType");
                ArgumentCheck.NotNull(accessControl, "accessControl");
                if (ValidateAccessControl(target, accessControl))
                    throw new ArgumentException("Access control can only be specified on many-to-many relationships");

                _typeName = typeName;
                _baseType = StringTable.Get(baseType);
                _source = source;
                _target = target;
                _accessControl = accessControl;
                _isOptional = isOptional;
                Federate = federate;
                _metaData = metaData;
                _obsolescenceReason = obsolescenceReason;
                _isInternal = isInternal;
                _globalFiltering = globalFiltering;
                _features = features;
            }

            private readonly string _typeName;
            private readonly string _baseType;
            private readonly RelationshipEnd.Internal _source;
            private readonly RelationshipEnd.Internal _target;
            private readonly AccessControl.Internal _accessControl;
            private readonly bool _isOptional;
            private readonly IMap<string, IMetadata> _metaData;
            private readonly string _obsolescenceReason;
            private readonly bool _isInternal;
            private readonly IEnumerable<string> _globalFiltering;
            private readonly IEnumerable<string> _features;

            /// <summary>
            /// Returns true when the combination is invalid: access control is enabled but the
            /// target has no primary key mappings, so the relationship is not association-based.
            /// </summary>
            private static bool ValidateAccessControl(RelationshipEnd.Internal target, AccessControl.Internal accessControl)
            {
                return accessControl.Enabled && target.PrimaryKeyMappings.Count == 0;
            }

            #region relationship attributes
            public String TypeName { get { return _typeName; } }
            public String BaseType { get { return _baseType; } }
            public RelationshipEnd.Internal Source { get { return _source; } }
            public RelationshipEnd.Internal Target { get { return _target; } }
            public AccessControl.Internal AccessControl { get { return _accessControl; } }
            public bool IsOptional { get { return _isOptional; } }
            /// <summary>
            /// Set only in the constructor, as an auto-property instead of a backing field like the
            /// other attributes.
            /// </summary>
            public bool Federate { get; }
            internal IMap<string, IMetadata> Metadata { get { return _metaData; } }
            /// <summary>
            /// Obsolete means a reason is present. An obsolete attribute with an empty value still
            /// gives a non-null reason, so IsObsolete is true.
            /// </summary>
            internal bool IsObsolete { get { return _obsolescenceReason != null; } }
            internal string ObsolescenceReason { get { return _obsolescenceReason; } }
            internal bool IsInternal { get { return _isInternal; } }
            internal IEnumerable<string> Features { get { return _features; } }

            internal IEnumerable<string> GlobalFiltering { get { return _globalFiltering; } }
            #endregion

            /// <summary>
            /// Each call creates a new wrapper; the outer Relationship caches its ends but not this
            /// result.
            /// </summary>
            internal override Relationship GetOuterSchemaElement(SchemaElement parent)
            {
                return new Relationship(parent, this);
            }

            /// <summary>
            /// Parses one &lt;relationship&gt; element. Errors are recorded on the context instead
            /// of being thrown. A missing name or base, or a base outside ValidRelationshipBase,
            /// returns null, while missing ends are reported and parsing goes on.
            /// </summary>
            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                // Checks that the element is a relationship element before any attribute is read.
                element.Verify("relationship");

                string typeName = element.ExplicitAttribute("name", null);
                if (typeName == null)
                    context.MissingAttribute(element, "name");

                string baseType = element.ExplicitAttribute("base", null);
                if (baseType == null)
                {
                    context.MissingAttribute(element, "base");
                }
                else if (!ValidRelationshipBase.Contains(baseType))
                {
                    context.AddError(ErrorCode.InvalidBaseTypeName, SchemaErrorSeverity.Error, element, Errors.UnknownType(baseType));
                    // The base is cleared so that the check below returns null for an unknown
                    // base, after the error is recorded.
                    baseType = null; //the definition is invalid
                }

                // Both missing attributes are reported before returning, so a user sees every
                // missing-attribute error at once.
                if (baseType == null || typeName == null)
                    return null;

                bool isOptional = element.GetBool("optional");
                // Splits on commas and drops empty pieces, then trims each name. For example, "A,
                // B" gives "A" and "B". The Select is deferred, so trimming happens whenever the
                // sequence is enumerated.
                var globalFiltering = element.Attribute("globalFiltering", string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Trim());
                var features = Utils.SplitFeatures(element.Attribute("features", string.Empty));
                string displayName = element.Attribute("displayName", null);
                bool federate = element.GetBool("federate");

                // Defaults to true when the attribute is absent. The same flag is passed to both
                // ends.
                bool injectInstanceSiteId = element.GetBool("injectInstanceSiteId", true);
                var source = RelationshipEnd.Internal.Read(context, element.GetElement("source"), injectInstanceSiteId);
                if (source == null)
                    context.AddError(ErrorCode.MissingElement, SchemaErrorSeverity.Error, element, Errors.MissingEnd(EndType.Source, typeName));

                var target = RelationshipEnd.Internal.Read(context, element.GetElement("target"), injectInstanceSiteId);
                if (target == null)
                    context.AddError(ErrorCode.MissingElement, SchemaErrorSeverity.Error, element, Errors.MissingEnd(EndType.Target, typeName));

                // Optional element
                AccessControl.Internal accessControl = SchemaModel.AccessControl.Internal.Read(context, element.GetElement("accessControl"));
                // The raw attribute value becomes the obsolescence reason, so an absent attribute
                // leaves the relationship not obsolete.
                var obsolete = element.Attribute("obsolete", null);
                bool isInternal = element.GetBool("internal");

                // Reported as a schema error with the element's position. Parsing still goes on,
                // so the rest of the element is checked too.
                if (ValidateAccessControl(target, accessControl))
                {
                    var msg = $"Relationship {typeName} has an <accessControl> element. Access control can only be specified on many-to-many relationships.";
                    context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Error, element, msg);
                }

                var metadata = new MetadataCollection();
                // Every attribute not in NotMetadataAttributes is stored as metadata. For example,
                // a custom attribute such as category="x" ends up in the collection.
                MetadataCollection.ReadMetadataAttributes(element, metadata, NotMetadataAttributes);

                // The factory takes its arguments in a different order from the Internal
                // constructor, with metadata placed right after access control.
                return SchemaElementInternalFactory.Relationship(typeName, baseType, source, target, accessControl,
                    metadata, new SourcePositionInfo(element), displayName, isOptional, federate, obsolete, isInternal, globalFiltering, features);
            }

            #region Resolve
            /// <summary>
            /// Works on the definition context before types are resolved. It adds foreign keys and
            /// navigation properties for foreign-key relationships, or an association entity and
            /// navigation properties when the target has primary key mappings. Each validation
            /// failure returns at once.
            /// </summary>
            internal static void ProcessRelationship(ResolveDefinitionContext context, Internal relationship)
            {
                var source = relationship.Source;
                var target = relationship.Target;

                // Only the target end's mappings decide the association form; mappings on the
                // source alone do not.
                var isManyToMany = target.PrimaryKeyMappings.Any();

                // The || short-circuits, so when the source entity is missing the target is not
                // checked and at most one end is reported.
                if(!CheckEndExists(context, relationship, source, "source") || !CheckEndExists(context, relationship, target, "target"))
                {
                    return;
                }

                // globalFiltering is only allowed on non-hosting relationships whose target end is
                // at most one.
                if (relationship.GlobalFiltering?.Any() == true)
                {
                    // Do not allow global filtering for hosting
                    if (String.Equals(relationship.BaseType, "System.Hosting", StringComparison.OrdinalIgnoreCase))
                    {
                        string name = $"'globalFiltering' attribute can not be specified for relation of type '{relationship.BaseType}'";
                        context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Error, relationship.SourceFile, relationship.LineNumber, relationship.LinePosition, name);
                        return;
                    }

                    // An unset target cardinality falls back to the enum's default value before
                    // the AtMostOne test.
                    if (!relationship.Target.Cardinality.GetValueOrDefault().AtMostOne())
                    {
                        string name = $"'globalFiltering' attribute can be specified only for relation which target cardinality is '{Cardinality.ZeroOrOne.SerializeCardinality()}' or '{Cardinality.One.SerializeCardinality()}'";
                        context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Error, relationship.SourceFile, relationship.LineNumber, relationship.LinePosition, name);
                        return;
                    }
                }

                // Foreign-key form: each mapping on the source end puts a foreign-key property on
                // the target entity, typed like the referenced primary key.
                if (!isManyToMany)
                {
                    //1:1, m:1
                    //We need to inject the foreign keys into the target entity.
                    var properties = new List<Property.Internal>();
                    // Federation is only accepted on association-based relationships, so it is
                    // rejected before anything is injected.
                    if (relationship.Federate)
                    {
                        string msg = $"Relationship {relationship.Identity} cannot have the federate attribute set to true.  Only association based relationships can be fedrated.";
                        context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Error, msg);
                        return;
                    }

                    // For example, source Customer with a mapping from primary key Id to foreign
                    // key CustomerId makes the target entity Order get an injected CustomerId
                    // property of Id's type, unless Order already declares one.
                    foreach (var endPrimaryKeyMap in source.PrimaryKeyMappings)
                    {
                        //Get the associated primary key on the target
                        var primaryKeyOnTarget = context.GetProperty(source.EntityTypeName, endPrimaryKeyMap.PrimaryKeyName);
                        if (primaryKeyOnTarget == null)
                        {
                            string msg = $"Unknown primary key {endPrimaryKeyMap.PrimaryKeyName} on entity {source.EntityTypeName} referenced in relationship {relationship.Identity}.";
                            context.AddError(ErrorCode.UnknownProperty, SchemaErrorSeverity.Error, msg);
                            return;
                        }

                        // The foreign key is looked up on the target entity, where it will be
                        // injected.
                        var prop = context.GetProperty(target.EntityTypeName, endPrimaryKeyMap.ForeignKeyName);
                        if (prop == null)
                        {
                            // Injected marks a property created by the relationship rather than
                            // declared, and relationship internal-ness carries over to it.
                            var propertyAttributes = PropertyAttributes.Injected;
                            if (relationship.IsInternal)
                            {
                                propertyAttributes |= PropertyAttributes.Internal;
                            }

                            // An injected foreign key gets empty display name and default value,
                            // and takes only its type from the primary key.
                            prop = SchemaElementInternalFactory.PropertyElement(endPrimaryKeyMap.ForeignKeyName, primaryKeyOnTarget.TypeName, propertyAttributes, "", "");
                            properties.Add(prop);
                        }
                        else if (prop.TypeName != primaryKeyOnTarget.TypeName
                            && !TypeHelper.AreCompatibleTypes(
                                    TypeHelper.GetDataType(prop.TypeName),
                                    TypeHelper.GetDataType(primaryKeyOnTarget.TypeName)))
                        {
                            // An existing property of the same name is reused when its type equals
                            // the key's type or TypeHelper finds the two compatible. Otherwise
                            // this error is raised.
                            string msg = $"Trying to add a foreign key with same name {endPrimaryKeyMap.ForeignKeyName} but of an incompatible type {primaryKeyOnTarget.TypeName} on entity {target.EntityTypeName}";
                            context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Error, msg);
                            // Returning here skips AddProperties, so no foreign key from this
                            // relationship is added when any mapping fails.
                            return;
                        }
                    }

                    // The new properties are added in one batch, only after every mapping has been
                    // checked.
                    context.AddProperties(target.EntityTypeName, properties);

                    // A property already named like the source navigation property is kept as is,
                    // and no navigation property replaces it.
                    if (!context.Entities[source.EntityTypeName].Properties.ContainsKey(source.PropertyName))
                    {
                        var sourceProp = SchemaElementInternalFactory.NavigationProperty(relationship.Identity, source.PropertyName, target.EntityTypeName,
                            source.PropertyDisplayName, groupBy: source.GroupBy, filterBy: source.FilterBy, metaData: source.Metadata, isInternal: relationship.IsInternal, features: relationship.Features);
                        context.AddProperties(source.EntityTypeName, new[] { sourceProp });
                    }

                    // The target side follows the same rule, pointing back at the source entity
                    // type.
                    if (!context.Entities[target.EntityTypeName].Properties.ContainsKey(target.PropertyName))
                    {
                        var targetProp = SchemaElementInternalFactory.NavigationProperty(relationship.Identity, target.PropertyName, source.EntityTypeName,
                            target.PropertyDisplayName, groupBy: target.GroupBy, filterBy: target.FilterBy, metaData: target.Metadata, isInternal: relationship.IsInternal, features: relationship.Features);
                        context.AddProperties(target.EntityTypeName, new[] { targetProp });
                    }
                }
                else
                {
                    // A hosting relationship cannot be association-based. Unlike the checks above,
                    // this comparison is case-sensitive.
                    if (relationship.BaseType.Equals("System.Hosting", StringComparison.Ordinal))
                    {
                        context.AddError(ErrorCode.InvalidRelationship, SchemaErrorSeverity.Error, $"Hosting relationship {relationship.Identity} is not allowed to specify <primaryKeyMapping> element on the target");
                        return;
                    }
                    //we need to create an Association based many to many relationship.
                    //We need to create a Entity for association and inject it into the schema

                    var associationProperties = new List<Property.Internal>();

                    // Each source mapping becomes a key column on the association entity. It is
                    // named by the foreign key and copies the source primary key's type, display
                    // name and default value.
                    foreach (var endPrimaryKeyMap in source.PrimaryKeyMappings)
                    {
                        var sourceEntityPrimaryKey = context.GetProperty(source.EntityTypeName, endPrimaryKeyMap.PrimaryKeyName);
                        if (sourceEntityPrimaryKey == null)
                        {
                            context.AddError(ErrorCode.UnknownProperty, SchemaErrorSeverity.Error, Errors.UknownPrimaryKeyReference(endPrimaryKeyMap.ForeignKeyName, endPrimaryKeyMap.PrimaryKeyName, target.EntityTypeName));
                            return;
                        }

                        // Association columns are both key and injected, so they form the
                        // association entity's composite key.
                        var propertyAttributes = PropertyAttributes.Key | PropertyAttributes.Injected;
                        if (relationship.IsInternal)
                        {
                            propertyAttributes |= PropertyAttributes.Internal;
                        }

                        var associationEntityPrimaryKey = SchemaElementInternalFactory.PropertyElement(endPrimaryKeyMap.ForeignKeyName, sourceEntityPrimaryKey.TypeName, propertyAttributes, sourceEntityPrimaryKey.DisplayName, sourceEntityPrimaryKey.DefaultValue);
                        associationProperties.Add(associationEntityPrimaryKey);
                    }

                    // Target mappings are added the same way, except that a foreign-key name
                    // already taken by a source mapping is skipped.
                    foreach (var endPrimaryKeyMap in target.PrimaryKeyMappings)
                    {
                        var targetEntityPrimaryKey = context.GetProperty(target.EntityTypeName, endPrimaryKeyMap.PrimaryKeyName);
                        if (targetEntityPrimaryKey == null)
                        {
                            context.AddError(ErrorCode.UnknownProperty, SchemaErrorSeverity.Error, Errors.UknownPrimaryKeyReference(endPrimaryKeyMap.ForeignKeyName, endPrimaryKeyMap.PrimaryKeyName, target.EntityTypeName));
                            return;
                        }

                        // The name match ignores case, so if both ends map to "ID" and "id" the
                        // association entity gets a single key column.
                        var foreignPrimaryKey = associationProperties.Any(p => p.Identity.Equals(endPrimaryKeyMap.ForeignKeyName, StringComparison.OrdinalIgnoreCase));
                        if (!foreignPrimaryKey)
                        {
                            var propertyAttributes = PropertyAttributes.Key | PropertyAttributes.Injected;
                            if (relationship.IsInternal)
                            {
                                propertyAttributes |= PropertyAttributes.Internal;
                            }

                            var associationEntityPrimaryKey = SchemaElementInternalFactory.PropertyElement(endPrimaryKeyMap.ForeignKeyName, targetEntityPrimaryKey.TypeName, propertyAttributes, targetEntityPrimaryKey.DisplayName, targetEntityPrimaryKey.DefaultValue);
                            associationProperties.Add(associationEntityPrimaryKey);
                        }
                    }

                    // An entity already registered under the relationship's name is kept as is,
                    // and the computed association columns are discarded. Resolve later finds
                    // either one under the same identity.
                    if (!context.Entities.ContainsKey(relationship.Identity))
                    {
                        var attributes = EntityAttributes.Injected;
                        if (relationship.Federate)
                        {
                            // A federated relationship makes its association entity both abstract
                            // and federated.
                            attributes |= EntityAttributes.Abstract | EntityAttributes.Federate;
                        }

                        if (relationship.IsInternal)
                        {
                            attributes |= EntityAttributes.Internal;
                        }

                        // The association entity is derived from System.Entity and carries the
                        // relationship's access control.
                        var assocationEntity = SchemaElementInternalFactory.EntityType(relationship.Identity, "System.Entity", attributes, associationProperties, relationship.AccessControl);
                        context.Entities.Add(assocationEntity.Identity, assocationEntity);
                    }

                    // Unlike the foreign-key branch, both navigation properties are added here
                    // without checking for an existing property of that name.
                    var sourceNavProperty = SchemaElementInternalFactory.NavigationProperty(relationship.Identity, source.PropertyName, target.EntityTypeName,
                        source.PropertyDisplayName, groupBy: source.GroupBy, filterBy: source.FilterBy, metaData: source.Metadata, isInternal: relationship.IsInternal, features: relationship.Features);
                    context.AddProperties(source.EntityTypeName, new[] { sourceNavProperty });

                    var targetNavProperty = SchemaElementInternalFactory.NavigationProperty(relationship.Identity, target.PropertyName, source.EntityTypeName,
                        target.PropertyDisplayName, groupBy: target.GroupBy, filterBy: target.FilterBy, metaData: target.Metadata, isInternal: relationship.IsInternal, features: relationship.Features);
                    context.AddProperties(target.EntityTypeName, new[] { targetNavProperty });
                }
            }

            /// <summary>
            /// Returns false when the end's entity is unknown. An optional relationship is removed
            /// from both the relationship and mapping tables with an Info message, while a required
            /// one is reported as an error.
            /// </summary>
            private static bool CheckEndExists(ResolveDefinitionContext context, Internal relationship, RelationshipEnd.Internal end, string endName)
            {
                if (!context.Entities.ContainsKey(end.EntityTypeName))
                {
                    if (relationship.IsOptional) //Optional relationship drop it
                    {
                        string msg = $"Removing optional relationship {relationship.Identity} from the schema because {endName} entity {end.EntityTypeName} was not found.";
                        context.AddError(ErrorCode.UnknownType, SchemaErrorSeverity.Info, relationship.SourceFile, relationship.LineNumber, relationship.LinePosition, msg);

                        // Removing the relationship here keeps later steps from processing a
                        // relationship whose end entity does not exist.
                        context.Relationships.Remove(relationship.Identity);
                        context.RelationshipMappings.Remove(relationship.Identity);
                    }
                    else
                    {
                        string msg = $"Relationship '{relationship.Identity}' references unknown {endName} entity type '{end.EntityTypeName}'.";
                        context.AddError(ErrorCode.UnknownType, SchemaErrorSeverity.Error, msg);
                    }

                    return false;
                }

                return true;
            }
            #endregion
        }
        #endregion internal class Internal

        #region Static Properties
        /// <summary>
        /// Base type names are matched without regard to case. Read rejects any base outside this
        /// set.
        /// </summary>
        private readonly static HashSet<String> ValidRelationshipBase = new HashSet<string>(new String[] { "System.Hosting", "System.Containment", "System.Reference", "System.Reliance" }, StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Attributes that Read handles itself. Every attribute outside this set is treated as
        /// metadata by ReadMetadataAttributes, and the match ignores case.
        /// </summary>
        private readonly static HashSet<String> NotMetadataAttributes = new HashSet<String>(new[] { "accessControl", "base", "displayName", "name", "source", "target", "optional",
                                                                                       "injectInstanceSiteId", "obsolete", "internal", "globalFiltering", "features" }, StringComparer.OrdinalIgnoreCase);
        #endregion
    }
}
