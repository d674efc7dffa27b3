/*
 * Models one entity type of a schema in two layers: a parent-free inner record with read-only
 * fields, built from an XML entity element, and an outer wrapper bound to a parent element that
 * builds its properties, verbs, keys, arguments and access control from that record on first use.
 * Reading turns attributes into flags, metadata and child definitions, and it reports invalid
 * combinations to the parser context. Resolving links each entity to its base type, resolves its
 * members, checks the dynamic, provider and federate rules, and merges base-type metadata into its
 * own. Inheritance queries follow the BaseType chain that resolution sets, so they see ancestors
 * only after Resolve has run.
 */
namespace ValteMex.Data.Entity.SchemaModel
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using Query;
    using Query.Processor;
    using Resources;
    using ValteMex.Data.Query;
    using ValteMex.Data.Query.Processor;
    using ValteMex.Data.SWQL;
    using ValteMex.Data.SWQL.AST;
    using Utility;
    using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;
    
    /// <summary>
    /// Outer, parent-bound view of an entity definition. All declared data is read through
    /// InternalEntityElement. The hierarchy links, BaseType and the derived list, exist only on
    /// this wrapper and are filled during Resolve.
    /// </summary>
    internal class EntityType : SchemaType, IEntityType, IEntityWithFeatures
    {
        /// <summary>
        /// Stays null until Properties is first read. It then holds wrappers for this type's own
        /// property definitions only.
        /// </summary>
        SchemaElementDictionary<Property> _properties;
        /// <summary>
        /// Stays null until Verbs is first read. It then holds wrappers for this type's own verb
        /// definitions.
        /// </summary>
        SchemaElementDictionary<EntityVerb> _verbs;
        /// <summary>
        /// Created on the first read of Keys and reused after that.
        /// </summary>
        EntityTypeKeys _keys;
        /// <summary>
        /// Shared by the public Arguments getter and the explicit interface getter, so both return
        /// the same instance no matter which one runs first.
        /// </summary>
        EntityArguments _arguments;
        /// <summary>
        /// Created on the first read of AccessControl and reused after that.
        /// </summary>
        AccessControl _accessControl;

        /// <summary>
        /// Set at most once to a given relationship through the HostRelationship setter. Update
        /// copies it directly onto the new instance.
        /// </summary>
        Relationship _hostRelationship;
        /// <summary>
        /// Cached on the first read of Metadata.
        /// </summary>
        IMap<string, IMetadata> _metadata;
        /// <summary>
        /// Set at the very start of Resolve, so a base type reached again through several derived
        /// types does its work only once. A Resolve that throws partway still leaves the flag set.
        /// </summary>
        bool _isResolved;

        /// <summary>
        /// Direct subtypes only. AddDerivedType appends to it when a derived entity resolves, and
        /// Update copies it.
        /// </summary>
        readonly List<EntityType> _derivedTypes = new List<EntityType>();
        
        internal EntityType(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        internal Internal InternalEntityElement { get { return (Internal)InternalElement; } }

        /// <summary>
        /// Null for the System.Entity root, because Read skips the base attribute for it. For any
        /// other entity it is the base attribute, or System.Entity when that attribute is absent.
        /// </summary>
        public string BaseTypeName { get { return InternalEntityElement.BaseTypeName; } }

        /// <summary>
        /// Assigned only by the base type's AddDerivedType during Resolve, or copied in Update. It
        /// stays null before resolution and for the root.
        /// </summary>
        public EntityType BaseType { get; private set; }

        /// <inheritdoc />
        IEntityType IEntityType.BaseType => BaseType;

        /// <summary>
        /// Attribute names that Read handles itself and passes as the exclusion set when it
        /// collects free-form metadata attributes. Matching ignores case, so no spelling of these
        /// names is read as metadata.
        /// </summary>
        static readonly HashSet<string> NotMetadataAttributes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "name",
            "base",
            "abstract",
            "dynamic",
            "autogenerateUri",
            "autogenerateInstanceType",
            "provider",
            "displayName",
            "description",
            "displayNamePlural",
            "federated",
            "federate",
            "excludeFromMetadata",
            "events",
            "obsolete",
            "internal",
            "features"
        };

        public string DisplayNamePlural { get { return InternalEntityElement.DisplayNamePlural; } }

        public bool IsObsolete { get { return InternalEntityElement.IsObsolete; } }

        public string ObsolescenceReason { get { return InternalEntityElement.ObsolescenceReason; } }
        
        public bool IsInternal { get { return InternalEntityElement.IsInternal; } }

        public string Events { get { return InternalEntityElement.Events; } }

        public ISelectStatement DefiningQuery { get { return InternalEntityElement.DefiningQuery; } }

        public bool IsAbstract { get { return InternalEntityElement.IsAbstract; } }

        public bool IsDynamic { get { return InternalEntityElement.IsDynamic; } }

        public bool IsFederated { get { return InternalEntityElement.IsFederated; } }

        public bool Federate { get { return InternalEntityElement.Federate; } }

        public bool IsExcludeFromMetadata { get { return InternalEntityElement.IsExcludeFromMetadata; } }

        public bool AutogenerateUri { get { return InternalEntityElement.AutogenerateUri; } }

        public bool AutogenerateInstanceType { get { return InternalEntityElement.AutogenerateInstanceType; } }

        public bool IsInjected { get { return InternalEntityElement.IsInjected; } }

        /// <summary>
        /// An entity is a view exactly when its inner record holds a parsed defining query.
        /// </summary>
        public bool IsView { get { return DefiningQuery != null; } }

        public string ProviderName { get { return InternalEntityElement.ProviderName; } }

        public IEnumerable<string> Features { get { return InternalEntityElement.Features; } }

        /// <summary>
        /// Returns a copy, so callers cannot change the list of direct subtypes through the result.
        /// </summary>
        public EntityType[] GetDerivedTypes()
        {
            return _derivedTypes.ToArray();
        }

        /// <summary>
        /// The non-recursive form returns the live list itself. The recursive form lists the direct
        /// children first and then each child's whole subtree. For example, A with children B and
        /// C, where B has child D, gives B, C, D. The result is a deferred LINQ sequence, so it
        /// reflects subtypes added before it is enumerated.
        /// </summary>
        public IEnumerable<EntityType> GetDerivedTypes(bool recursive)
        {
            if (!recursive) return _derivedTypes;

            return _derivedTypes.Concat(_derivedTypes.SelectMany(e => e.GetDerivedTypes(true)));
        }
        /// <summary>
        /// Wraps each alias definition with this entity as its parent. A new set of wrappers is
        /// made on every call.
        /// </summary>
        public IEnumerable<EntityTypeAlias> GetEntityAliases()
        {
            return InternalEntityElement.Aliases.Select(a => a.GetOuterSchemaElement(this));
        }

        IEntityType[] IEntityType.GetDerivedTypes()
        {
            // Array covariance lets the copied EntityType[] be returned as IEntityType[] without a
            // second copy.
            IEntityType[] entityTypes = GetDerivedTypes();
            return entityTypes;
        }

        IEnumerable<IEntityType> IEntityType.GetDerivedTypes(bool recursive)
        {
            return GetDerivedTypes(recursive);
        }

        /// <summary>
        /// Wraps each inner property definition once with this entity as its parent and caches the
        /// lookup. Inherited properties are not included; GetProperties and GetProperty add those.
        /// </summary>
        public ISchemaElementLookup<Property> Properties => _properties ??
                                                            (_properties = new SchemaElementDictionary<Property>(
                                                                InternalEntityElement.Properties
                                                                    .Select(p => p.GetOuterSchemaElement(this))
                                                                    .ToArray()));

        ISchemaElementLookup<IProperty> IEntityType.Properties => Properties;

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Reviewed.")]
        IEnumerable<INavigationProperty> IEntityType.NavigationProperties => NavigationProperties;

        /// <summary>
        /// Lazily filters Properties down to navigation properties. The count check returns an
        /// empty sequence without building the Properties lookup when the inner record counted no
        /// navigation properties.
        /// </summary>
        public IEnumerable<NavigationProperty> NavigationProperties
        {
            get
            {
                if (InternalEntityElement.NavigationPropertyCount == 0) yield break;

                foreach (var property in Properties)
                {
                    var navProp = property as NavigationProperty;
                    if (navProp != null)
                    {
                        yield return navProp;
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods", Justification = "Reviewed.")]
        IEntityTypeKeys IEntityType.Keys => Keys;

        /// <inheritdoc />
        ISchemaElementLookup<IEntityVerb> IEntityType.Verbs => Verbs;

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Design", "CA1043:UseIntegralOrStringArgumentForIndexers", Justification = "Reviewed.")]
        IEntityArguments IEntityType.Arguments
        {
            get
            {
                if (_arguments == null)
                {
                    _arguments = InternalEntityElement.Arguments.GetOuterSchemaElement(this);
                }

                return _arguments;
            }
        }


        /// <inheritdoc />
        IAccessControl IEntityType.AccessControl => AccessControl;

        /// <summary>
        /// Built from the inner key definitions, which the inner constructor collects from
        /// properties marked as keys. The result is cached after the first read.
        /// </summary>
        public EntityTypeKeys Keys
        {
            get
            {
                if (_keys == null)
                {
                    _keys = InternalEntityElement.Keys.GetOuterSchemaElement(this);
                }

                return _keys;
            }
        }

        /// <summary>
        /// Gathers key references from the root down: the base type's keys come first, then this
        /// type's own keys. Duplicates are removed by exact-case name through
        /// PropertyReferenceComparer. Union keeps the first occurrence, so a key that a subtype
        /// redeclares keeps the ancestor's reference. A type with no base returns its own key
        /// properties unchanged.
        /// </summary>
        public IEnumerable<PropertyReference> GetAllKeys()
        {
            if (BaseType == null)
                return Keys.Properties;

            return BaseType.GetAllKeys().Union(Keys.Properties, PropertyReferenceComparer.Default);
        }

        IProperty[] IEntityType.GetProperties(bool includeInherited)
        {
            IProperty[] properties = GetProperties(includeInherited);
            return properties;
        }

        IEntityVerb[] IEntityType.GetVerbs(bool includeInherited)
        {
            IEntityVerb[] verbs = GetVerbs(includeInherited);
            return verbs;
        }

        IEnumerable<string> IEntityType.GetAliases()
        {
            // Exposes only the alias strings of the wrapped alias elements.
            return GetEntityAliases().Select(a => a.Alias);
        }

        IEnumerable<IEntityTypeAlias> IEntityType.GetEntityAliases()
        {
            return GetEntityAliases();
        }

        /// <summary>
        /// Compares by reference along the BaseType chain, so a type counts as a subclass of
        /// itself.
        /// </summary>
        bool IEntityType.IsSubclassOf(IEntityType baseType) => IsSubclassOf(this, baseType);

        /// <summary>
        /// Wraps the inner verb definitions once with this entity as parent and caches the
        /// dictionary.
        /// </summary>
        public SchemaElementDictionary<EntityVerb> Verbs => _verbs ??
                                                            (_verbs = new SchemaElementDictionary<EntityVerb>(
                                                                InternalEntityElement.Verbs
                                                                    .Select(v => v.GetOuterSchemaElement(this))));

        public EntityArguments Arguments
        {
            get
            {
                if (_arguments == null) {
                    _arguments = InternalEntityElement.Arguments.GetOuterSchemaElement(this);
                }
                return _arguments;
            }
         }

        /// <summary>
        /// Wraps the inner access-control definition with this entity as parent on first read.
        /// Resolve calls its Resolve after the verbs are resolved.
        /// </summary>
        public AccessControl AccessControl {
            get
            {
                if (_accessControl == null)
                {
                    _accessControl = InternalEntityElement.AccessControl.GetOuterSchemaElement(this);
                }
                return _accessControl;
            }
        }

        /// <summary>
        /// Reads the count from the inner record, so no property wrappers need to be built.
        /// </summary>
        public bool HasNavigationProperties => InternalEntityElement.NavigationPropertyCount > 0;

        /// <inheritdoc />
        IRelationship IEntityType.HostRelationship => HostRelationship;

        public Relationship HostRelationship
        {
            get { return _hostRelationship; }
            // Assigning the same relationship again is allowed. Only a second, different
            // relationship throws, and the message names both relationships.
            internal set
            {
                if (_hostRelationship != null && !ReferenceEquals(_hostRelationship, value))
                {
                    throw new EntitySchemaException(string.Format("Entity {0} is the target of two hosting relationships: {1} and {2}", Name,
                        value.Name, _hostRelationship.Name));
                }
                _hostRelationship = value;
            }
        }

        /// <summary>
        /// Makes this type the base of derivedType in both directions. The derived type's declared
        /// base name must match this identity, ignoring case; a null base name is accepted. The
        /// derived type must not already have a base, and this type must not be a view, because
        /// views cannot serve as base types.
        /// </summary>
        private void AddDerivedType(EntityType derivedType)
        {
            if (derivedType == null)
            {
                throw new ArgumentNullException("derivedType");
            }

            if (derivedType.BaseTypeName != null &&
                !string.Equals(Identity, derivedType.BaseTypeName, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException(string.Format("base type mistmatch for derived type {0}", derivedType.Name),
                    "derivedType");
            }

            if (derivedType.BaseType != null)
            {
                throw new ArgumentException(
                    string.Format("derived type {0} already has a base type", derivedType.Name), "derivedType");
            }

            if (DefiningQuery != null)
            {
                throw new EntitySchemaException(string.Format("Entity type {0} can't have {1} as a base type because it is a view.", derivedType.Identity, Identity));
            }

            // The child entry and the BaseType link are set together, so GetDerivedTypes and the
            // upward chain stay consistent.
            _derivedTypes.Add(derivedType);
            derivedType.BaseType = this;
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Reviewed.")]
        IEnumerable<IPropertyReference> IEntityType.GetAllKeys()
        {
            return GetAllKeys();
        }

        /// <summary>
        /// Lists own properties first, then each ancestor's properties from nearest to farthest. A
        /// name already seen, compared ignoring case, hides any ancestor property of that name, so
        /// overrides win. Inherited entries are wrapped with this entity as owner. For example, own
        /// {Id}, base {Id, Name} and root {Uri} give Id, then wrapped Name and wrapped Uri.
        /// </summary>
        public Property[] GetProperties(bool includeInherited)
        {
            if (!includeInherited) return Properties.ToArray();

            var properties = new List<Property>(Properties);
            var names = new HashSet<string>(properties.Select(p => p.Name), StringComparer.OrdinalIgnoreCase);
            for (EntityType d = BaseType; d != null; d = d.BaseType)
            {
                foreach (var property in d.Properties)
                {
                    if (names.Contains(property.Name)) continue;
                    properties.Add(new InheritedProperty(this, property));
                    names.Add(property.Name);
                }
            }
            return properties.ToArray();
        }

        IProperty IEntityType.GetProperty(string name, bool includeInherited)
        {
            return GetProperty(name, includeInherited);
        }

        /// <summary>
        /// Looks on this type first. Only when nothing is found and includeInherited is true does
        /// it walk the ancestors from nearest to farthest, returning the first match wrapped as
        /// inherited. It returns null when no type in the chain has the name.
        /// </summary>
        public Property GetProperty(string name, bool includeInherited)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (name.Length == 0)
            {
                throw new ArgumentException("property name is empty", "name");
            }

            Property property = null;
            if (Properties.ContainsKey(name))
            {
                property = Properties[name];
            }

            if (property != null || !includeInherited) return property;

            for (EntityType d = BaseType; d != null; d = d.BaseType)
            {
                if (d.Properties.ContainsKey(name))
                    return new InheritedProperty(this, d.Properties[name]);
            }
            return null;
        }

        /// <summary>
        /// Unlike GetProperties, this does no name filtering. Every ancestor verb is appended,
        /// wrapped as inherited, even when a nearer type has a verb of the same name, so names can
        /// repeat in the result.
        /// </summary>
        public EntityVerb[] GetVerbs(bool includeInherited)
        {
            List<EntityVerb> allVerbs = new List<EntityVerb>(Verbs);
            if (includeInherited)
            {
                for (EntityType d = BaseType; d != null; d = d.BaseType)
                {
                    d.Verbs.ForEach(verb => { allVerbs.Add(new InheritedVerb(verb, this)); });
                }
            }

            return allVerbs.ToArray();
        }

        IEntityVerb IEntityType.GetVerb(string name, bool includeInherited)
        {
            return GetVerb(name, includeInherited);
        }

        /// <summary>
        /// An own verb wins. Otherwise, when includeInherited is true, the nearest ancestor's verb
        /// of that name is returned wrapped as inherited. Null means no type in the chain has it.
        /// </summary>
        public EntityVerb GetVerb(string name, bool includeInherited)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (name.Length == 0)
            {
                throw new ArgumentException("property name is empty", "name");
            }

            if (Verbs.Contains(name))
            {
                return Verbs[name];
            }

            if (includeInherited)
            {
                for (EntityType d = BaseType; d != null; d = d.BaseType)
                {
                    if (d.Verbs.Contains(name))
                        return new InheritedVerb(d.Verbs[name], this);
                }
            }

            return null;
        }

        /// <summary>
        /// The inner constructor always supplies a collection, so this returns the inner record's
        /// own collection. Entries that Resolve merges in through InheritFrom therefore show up
        /// here as well.
        /// </summary>
        public IMap<string, IMetadata> Metadata
        {
            get
            {
                if (_metadata == null)
                {
                    _metadata = InternalEntityElement.Metadata ?? new MetadataCollection();
                }

                return _metadata;
            }
        }

        public bool IsSubclassOf(EntityType baseType)
        {
            return IsSubclassOf(this, baseType);
        }

        /// <summary>
        /// Recursively tests reference equality up the chain. It returns true as soon as subType or
        /// any of its ancestors is the very object passed as baseType.
        /// </summary>
        private static bool IsSubclassOf(EntityType subType, IEntityType baseType)
        {
            return ReferenceEquals(subType, baseType) ||
                   subType.BaseType != null && IsSubclassOf(subType.BaseType, baseType);
        }

        /// <summary>
        /// Double dispatch: the visitor's overload for EntityType is chosen at compile time here.
        /// </summary>
        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Resolves in a fixed order: the base type first, then properties, keys, metadata
        /// definitions, the dynamic and provider rules, verbs, access control, the federate chain
        /// check and finally metadata inheritance. The System.Entity root skips the base lookup and
        /// stops after metadata validation.
        /// </summary>
        internal override void Resolve(ResolveContext context)
        {
            if (_isResolved)
                return;

            _isResolved = true;
            // Identifies the hierarchy root, matched ignoring case. The root has no base type to
            // look up.
            var systemEntity = "System.Entity".Equals(Identity, StringComparison.OrdinalIgnoreCase);
            var resolvedBaseType = default(EntityType);

            if (!systemEntity)
            {
                // A federated entity whose base is missing from the schema stops here without an
                // error, leaving its members unresolved. ProcessEntityType removes such entities.
                // An entity that is not federated and names an unknown base throws.
                if (!context.Schema.Entities.ContainsKey(InternalEntityElement.BaseTypeName))
                {
                    if (InternalEntityElement.IsFederated)
                    {
                        return;
                    }
                    throw new EntitySchemaException(string.Format("Entity {0} references unknown base type {1}.", Identity, BaseTypeName));
                }
                resolvedBaseType = context.Schema.Entities[BaseTypeName];
                // The base resolves before the link is made, so its own BaseType chain is complete
                // when the federate check and the metadata loop below walk it. Its _isResolved
                // flag makes repeated calls return at once.
                resolvedBaseType.Resolve(context);
                resolvedBaseType.AddDerivedType(this);
            }

            // Properties resolve before Keys, whose references point at those properties.
            Properties.ForEach(property => property.Resolve(context));

            Keys.Resolve(context);

            if (string.IsNullOrWhiteSpace(Identity))
            {
                throw new EntitySchemaException("No name was defined for entity");
            }

            // Each metadata entry gets its definition attached and its value validated against it.
            // Keys without a definition produce only a warning, so resolution continues.
            foreach (var metadata in Metadata)
            {
                MetadataInfo info;
                if (context.Schema.GetMetadataInfo(MetadataTargetType.Entity, metadata.Key, out info))
                {
                    metadata.Type = info;
                    info.ValidatePropertyValue(metadata.Value);
                }
                else
                {
                    context.AddError(ErrorCode.UnknownMetadata, SchemaErrorSeverity.Warning,
                        "Cannot find metadata definition for '" + metadata.Key + "' on entity '" + Identity + "'.");
                }
            }

            // The root needs none of the provider, verb, access or inheritance steps below.
            if (systemEntity) return;

            // Repeats the checks of CheckArgs on the live values and, unlike it, also checks that
            // the named provider exists.
            if (IsFederated && IsDynamic)
            {
                throw new EntitySchemaException(string.Format("Entity {0} is marked both dynamic and federated.", Identity));
            }

            if (IsDynamic && !Federate)
            {
                if (string.IsNullOrEmpty(ProviderName))
                {
                    throw new EntitySchemaException(string.Format("Entity {0} is marked dynamic, but is missing a provider or federate attribute", Identity));
                }

                // Only at this point is the provider name checked against the providers the schema
                // registers.
                if (!context.Schema.Providers.ContainsKey(ProviderName))
                {
                    throw new EntitySchemaException(string.Format("Entity {0} references unknown provider {1}", Identity, ProviderName));
                }
            }
            else if (!IsDynamic && !string.IsNullOrEmpty(ProviderName))
            {
                throw new EntitySchemaException(string.Format("Entity {0} is not marked dynamic but is specifying a provider attribute", Identity));
            }

            Verbs.ForEach(verb => verb.Resolve(context));

            // Resolve accessControl
            AccessControl.Resolve(context);

            // Applies when this entity is federate but its direct base is not. It walks up to the
            // first federate ancestor and reports every type strictly between this type's base and
            // that ancestor. For example, D (federate), C, B, A (federate) reports C and B. If no
            // ancestor is federate, nothing is reported. The message check keeps siblings from
            // reporting the same type twice.
            if (Federate && !resolvedBaseType.Federate)
            {
                for (; resolvedBaseType != null; resolvedBaseType = resolvedBaseType.BaseType)
                {
                    if (resolvedBaseType.Federate)
                    {
                        for (EntityType t = BaseType; !ReferenceEquals(t, resolvedBaseType); t = t.BaseType)
                        {
                            string message = "Entity '" + t.FullName + "' is not valid, because it is missing federate attribute";
                            if (context.Messages.All(m => m.Message != message))
                                context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Error, message);
                        }
                        break;
                    }
                }

                // restore the base type after walking the hierarchy
                resolvedBaseType = context.Schema.Entities[BaseTypeName];
            }

            // Merges each ancestor's metadata into this type's collection, from the nearest
            // ancestor up. After the federate branch, resolvedBaseType has been restored to the
            // direct base, so every ancestor is still visited.
            for (; resolvedBaseType != null; resolvedBaseType = resolvedBaseType.BaseType)
            {
                InternalEntityElement.Metadata.InheritFrom(resolvedBaseType.InternalEntityElement.Metadata);
            }
        }

        /// <summary>
        /// Maps every property name, inherited ones included, to the bare names its expression
        /// references; properties without an expression map to an empty list. It then checks this
        /// type's own properties for references that do not resolve, then for cycles, then for
        /// navigation paths, and throws at the first problem. Base types must already be linked.
        /// </summary>
        internal void ValidateComputedProperties(ResolveContext context)
        {
            var propertyReferences = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

            foreach (var p in GetProperties(true))
            {
                var finder = new PropertyFinder();
                p.Expression?.Accept(finder);
                // Add would throw on a repeated name, but GetProperties(true) has already dropped
                // same-named ancestor properties with the same case-insensitive comparison.
                propertyReferences.Add(p.Name, finder.Properties);
            }

            foreach (var p in Properties)
            {
                // Each referenced name must resolve on this type or on an ancestor.
                var missing = propertyReferences[p.Name].FirstOrDefault(prop => GetProperty(prop, true) == null);
                if (missing != null)
                    throw new EntitySchemaException($"Computed property {p.Name} of entity {Identity} depends on missing property {missing}.");
            }

            foreach (var p in Properties)
            {
                // Each own property starts with an empty visited set; HasCycle copies that set on
                // every step down.
                if (HasCycle(p.Name, propertyReferences, new HashSet<string>(StringComparer.OrdinalIgnoreCase)))
                    throw new EntitySchemaException($"Computed property {p.Name} of entity {Identity} is involved in a dependency cycle.");
            }

            foreach (var p in Properties.Where(p => p.Expression != null))
            {
                // A new validator is created per property so that its error messages name that
                // property.
                p.Expression.Accept(new ComputedPropertyNavigationValidator(this, p));
            }
        }

        /// <summary>
        /// Collects the full names of entity expressions that have no qualifying path, that is,
        /// references to properties of the same entity. Qualified paths are left to
        /// ComputedPropertyNavigationValidator.
        /// </summary>
        private class PropertyFinder : DefaultSwqlExpressionVisitor
        {
            /// <summary>
            /// Filled during the visit and read directly afterwards as the dependency list of one
            /// property.
            /// </summary>
            public readonly List<string> Properties = new List<string>();

            internal override void Visit(EntityExpression entityExpression)
            {
                if (object.Equals(entityExpression.QualifiedEntity, QualifiedName.Empty))
                    Properties.Add(entityExpression.FullName);
            }
        }

        /// <summary>
        /// Follows a qualified expression's path one segment at a time from the owning entity. Each
        /// segment must be a navigation property, own or inherited, and the far end of its
        /// relationship must not be to-many, so the expression stays single-valued. The final
        /// member must exist on the entity where the path ends.
        /// </summary>
        private class ComputedPropertyNavigationValidator : DefaultSwqlExpressionVisitor
        {
            private readonly EntityType _entity;
            private readonly Property _property;

            public ComputedPropertyNavigationValidator(EntityType entity, Property property)
            {
                _entity = entity;
                _property = property;
            }

            internal override void Visit(EntityExpression entityExpression)
            {
                // Unqualified references have already been checked against the entity's properties
                // by ValidateComputedProperties.
                if (!entityExpression.EntityDefined) return;

                EntityType et = _entity;
                foreach (string entityComponent in entityExpression.QualifiedEntity.Components)
                {
                    var navProp = et.GetProperty(entityComponent, true) as NavigationProperty;
                    if (navProp == null)
                    {
                        throw new EntitySchemaException($"The expression for property {_property.FullName} refers to unknown navigation property {entityComponent}.");
                    }
                    Relationship relationship = navProp.Relationship;
                    // The far end is the relationship's source when the current entity is its
                    // target by reference, and its target otherwise. That end's cardinality
                    // decides whether the hop can yield many rows.
                    RelationshipEnd end = ReferenceEquals(et, relationship.Target.EntityType) ? relationship.Source : relationship.Target;
                    if (end.Cardinality == Cardinality.OneToMany || end.Cardinality == Cardinality.ZeroToMany)
                    {
                        throw new EntitySchemaException($"The expression for property {_property.FullName} uses navigation property {navProp.Name} which has cardinality {end.Cardinality}, which is not allowed in computed properties.");
                    }
                    // Moves on to the entity the navigation leads to, so the next segment is
                    // looked up there.
                    et = navProp.TargetEntityType;
                }

                if (et.GetProperty(entityExpression.Member, true) == null)
                {
                    throw new EntitySchemaException($"The expression for property {_property.FullName} references unknown property {et.FullName}.{entityExpression.Member}.");
                }
            }
        }

        /// <summary>
        /// Returns at once for entities that are not views. ORDER BY is allowed only together with
        /// TOP. The query is then checked against the whole schema, and parser errors are rethrown
        /// as schema exceptions that name the view and keep the original exception as the inner
        /// one.
        /// </summary>
        internal void ValidateDefiningQuery(ResolveContext context)
        {
            if (DefiningQuery == null) return;

            if (DefiningQuery.OrderBy.IsDefined && !DefiningQuery.SelectClause.TopDefined)
            {
                throw new EntitySchemaException($"Entity view {Identity} defines ORDER BY without TOP.");
            }

            var semanticChecker = new SemanticChecker(context.Schema);
            var state = new PreProcessorState();
            try
            {
                // The cast assumes the parsed query is the concrete SelectStatement type that the
                // checker expects.
                semanticChecker.Process((SelectStatement)DefiningQuery, state);
            }
            catch (ParserException ex)
            {
                throw new EntitySchemaException($"Invalid defining query for entity view {Identity}: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Depth-first search over the reference map. A name that is not in the map ends that
        /// branch. A branch reports a cycle when it reaches a name already on its path. With
        /// A-&gt;B and B-&gt;A, starting from A: B is not visited, so recurse with {B}; A is not in
        /// {B}, so recurse with {B, A}; B is now visited, so the result is true.
        /// </summary>
        private static bool HasCycle(string name, IDictionary<string, List<string>> dependencies, HashSet<string> visited)
        {
            if (!dependencies.TryGetValue(name, out var list)) return false;
            // Each recursive call gets a copy of visited with the new name added, so sibling
            // branches never share a path.
            return list.Any(p => visited.Contains(p) || HasCycle(p, dependencies, new HashSet<string>(visited){p}));
        }

        /// <summary>
        /// Returns this when both lookups are the exact instances already held; comparing against
        /// Properties builds that lookup if needed. Otherwise it makes a new entity from this one's
        /// data with the given members. It then copies the base type, host relationship and derived
        /// list, which Resolve would otherwise set.
        /// </summary>
        internal EntityType Update(
            ISchemaElementLookup<Property> properties,
            ISchemaElementLookup<EntityVerb> verbs)
        {
            if (ReferenceEquals(properties, Properties) &&
                ReferenceEquals(verbs, Verbs)
                )
                return this;

            var updatedEntity = SchemaElementFactory.EntityType(Identity, BaseTypeName, ProviderName,
                InternalEntityElement.Attributes, properties, verbs, DisplayName, Description, Arguments, AccessControl,
                DisplayNamePlural, ObsolescenceReason, IsInternal, definingQuery: DefiningQuery, features: Features);

            updatedEntity.BaseType = BaseType;
            updatedEntity._hostRelationship = HostRelationship;
            updatedEntity._derivedTypes.AddRange(_derivedTypes);

            return updatedEntity;
        }

        /// <summary>
        /// Compares ancestor identities with exact case, unlike the case-insensitive matching used
        /// elsewhere in this type. The type's own identity is never compared, so a type does not
        /// inherit from itself. For D-&gt;B-&gt;A it checks B, then A, then stops.
        /// </summary>
        internal bool InheritsFrom(string baseTypeName)
        {
            if (baseTypeName == null)
            {
                throw new ArgumentNullException("baseTypeName");
            }

            if (baseTypeName.Length == 0)
            {
                throw new ArgumentException("base type name is empty", "baseTypeName");
            }

            EntityType currentElement = this;
            do
            {
                if ((currentElement.BaseType != null) &&
                    (string.Equals(currentElement.BaseType.Identity, baseTypeName, StringComparison.Ordinal)))
                {
                    return true;
                }

                currentElement = currentElement.BaseType;
            } while ((currentElement != null) && (currentElement.BaseType != null));

            return false;
        }

        /// <summary>
        /// Parent-free definition of an entity, with all fields fixed in the constructor.
        /// GetOuterSchemaElement wraps it once per parent, and Update rebuilds it with a different
        /// property set.
        /// </summary>
        internal class Internal : InternalSchemaType<EntityType>
        {
            /// <summary>
            /// Own property definitions keyed by identity. The constructor fills it and rejects
            /// duplicates.
            /// </summary>
            readonly SchemaElementInternalDictionary<Property.Internal> _properties = new SchemaElementInternalDictionary<Property.Internal>();

            readonly string _baseType;
            readonly string _providerName;
            readonly string _displayNamePlural;
            readonly string _events;
            readonly string _obsolescenceReason;
            readonly ISelectStatement _definingQuery;
            readonly IEnumerable<string> _features;
            readonly EntityAttributes _attributes;
            readonly EntityTypeKeys.Internal _keys;
            readonly EntityArguments.Internal _arguments;
            readonly AccessControl.Internal _accessControl;
            readonly SchemaElementListInternal<EntityTypeAlias.Internal> _aliases;
            readonly SchemaElementListInternal<EntityVerb.Internal> _verbs;
            /// <summary>
            /// Counted once at construction so that the outer type can answer navigation queries
            /// without building property wrappers.
            /// </summary>
            readonly int _navPropertyCount;
            /// <summary>
            /// Never null after construction. The outer Resolve merges ancestor metadata into this
            /// collection.
            /// </summary>
            readonly MetadataCollection _metaData;

            /// <summary>
            /// Initializes a new instance of the <see cref="Internal"/> class.
            /// </summary>
            /// <param name="entityTypeName">Name of entity type.</param>
            /// <param name="providerName">Name of provider.</param>
            /// <param name="properties">Property set.</param>
            /// <param name="verbs">Verb set.</param>
            /// <param name="obsolescenceReason">reason for the entity obsoletion.</param>
            /// <param name="baseEntityType">Name of base entity type.</param>
            /// <param name="displayName">Display name.</param>
            /// <param name="description">Description.</param>
            /// <param name="displayNamePlural">Plural display name.</param>
            /// <param name="attributes">Attribute set.</param>
            /// <param name="metaData">Key-value metadata</param>
            internal Internal(
                string entityTypeName,
                string providerName,
                IEnumerable<Property.Internal> properties,
                IEnumerable<EntityVerb.Internal> verbs,
                EntityArguments.Internal arguments,
                AccessControl.Internal accessControl,
                string baseEntityType = null,
                string displayName = "",
                string description = "",
                string displayNamePlural = "",
                string obsolescenceReason = null,
                EntityAttributes attributes = EntityAttributes.Default,
                IEnumerable<EntityTypeAlias.Internal> aliases = null,
                MetadataCollection metaData = null,
                SourcePositionInfo sourcePositionInfo = default,
                string events = "",
                ISelectStatement definingQuery = null,
                IEnumerable<string> features = null)
                : base(
                    entityTypeName,
                    displayName,
                    description,
                    sourcePositionInfo)
            {
                _providerName = providerName;
                _baseType = StringTable.Get(baseEntityType);
                _displayNamePlural = displayNamePlural;
                _obsolescenceReason = obsolescenceReason;
                _attributes = attributes;

                _verbs = new SchemaElementListInternal<EntityVerb.Internal>(verbs);
                // A missing alias list becomes empty, so Aliases is never null.
                _aliases = new SchemaElementListInternal<EntityTypeAlias.Internal>(aliases ?? Enumerable.Empty<EntityTypeAlias.Internal>());

                _arguments = arguments;

                _accessControl = accessControl;

                _events = events;

                _definingQuery = definingQuery;

                _features = features;

                // One pass over properties: key properties become key references tagged with this
                // entity's name, navigation properties are counted, and duplicates throw. This is
                // where the properties sequence is enumerated, so the deferred query built in Read
                // runs its per-property parsing here.
                var internalKeys = new List<PropertyReference.Internal>();

                foreach (var p in properties)
                {
                    if (p.IsKey)
                    {
                        internalKeys.Add(new PropertyReference.Internal(entityTypeName, p.Identity));
                    }

                    if (p is NavigationProperty.InternalNavProperty)
                    {
                        _navPropertyCount++;
                    }

                    // The duplicate check runs before Add. The error message names the property
                    // and the entity.
                    if (_properties.ContainsKey(p.Identity))
                    {
                        throw new ArgumentException(
                            string.Format(CultureInfo.InvariantCulture, SchemaErrorStrings.DuplicateProperty, p.Name,
                                entityTypeName));
                    }

                    _properties.Add(p);
                }

                _keys = new EntityTypeKeys.Internal(internalKeys);

                // Guarantees a collection, so the outer Metadata and Resolve can use it without a
                // null check.
                _metaData = metaData ?? new MetadataCollection();
                
                // Enforces the same dynamic, federated and provider rules as Read, but throws
                // argument exceptions instead of reporting errors.
                CheckArgs();
            }

            internal MetadataCollection Metadata => _metaData;

            public bool IsAbstract => HasFlag(EntityAttributes.Abstract);

            public bool IsDynamic => HasFlag(EntityAttributes.Dynamic);

            /// <summary>
            /// The stored flag marks a custom URI, so autogeneration is true whenever that flag is
            /// absent, which is the default.
            /// </summary>
            public bool AutogenerateUri => !HasFlag(EntityAttributes.CustomUri);

            /// <summary>
            /// Inverted in the same way: the flag records a custom instance type.
            /// </summary>
            public bool AutogenerateInstanceType => !HasFlag(EntityAttributes.CustomInstanceType);

            public bool IsInjected => HasFlag(EntityAttributes.Injected);

            public bool IsFederated => HasFlag(EntityAttributes.Federated);

            public bool Federate => HasFlag(EntityAttributes.Federate);

            public bool IsExcludeFromMetadata => HasFlag(EntityAttributes.ExcludeFromMetadata);

            public bool IsInternal => HasFlag(EntityAttributes.Internal);

            public int NavigationPropertyCount => _navPropertyCount;

            public EntityTypeKeys.Internal Keys => _keys;

            public AccessControl.Internal AccessControl
            {
                get { return _accessControl; }
            }

            internal string BaseTypeName => _baseType;

            internal string DisplayNamePlural => _displayNamePlural;

            /// <summary>
            /// Null means not obsolete. Any reason string that is present marks the entity
            /// obsolete.
            /// </summary>
            internal bool IsObsolete => _obsolescenceReason != null;

            internal string ObsolescenceReason => _obsolescenceReason;

            internal string Events
            {
                get
                {
                    return _events;
                }
            }

            internal ISelectStatement DefiningQuery => _definingQuery;

            internal EntityAttributes Attributes => _attributes;

            internal IMap<string, Property.Internal> Properties => _properties;

            internal SchemaElementListInternal<EntityVerb.Internal> Verbs => _verbs;

            internal SchemaElementListInternal<EntityTypeAlias.Internal> Aliases => _aliases;

            internal EntityArguments.Internal Arguments
            {
                get { return _arguments; }
            }

            internal string ProviderName
            {
                get { return _providerName; }
            }

            internal IEnumerable<string> Features
            {
                get { return _features; }
            }

            /// <summary>
            /// Dynamic entities may not be federated and need a provider unless they are federate.
            /// Entities that are not dynamic may not name a provider.
            /// </summary>
            private void CheckArgs()
            {
                if (IsDynamic)
                {
                    if (IsFederated)
                    {
                        throw new ArgumentException("Cannot have a federated entity that is dynamic", "attributes");
                    }

                    if (string.IsNullOrEmpty(_providerName) && !Federate)
                    {
                        throw new ArgumentException("Must specify a provider for a dynamic non-federate entity",
                            "providerName");
                    }
                }
                else if (!IsDynamic && !string.IsNullOrEmpty(_providerName))
                {
                    throw new ArgumentException("Entity is specifying a provider but is not marked dynamic",
                        "providerName");
                }
            }

            /// <summary>
            /// Makes a new wrapper on every call. Caching happens only in the outer accessors that
            /// hold the result.
            /// </summary>
            internal override EntityType GetOuterSchemaElement(SchemaElement parent)
            {
                return new EntityType(parent, this);
            }
            
            Boolean HasFlag(EntityAttributes flag)
            {
                return Attributes.HasFlag(flag);
            }

            /// <summary>
            /// Static form that Read uses on the flag value it is building, before any instance
            /// exists.
            /// </summary>
            static Boolean IsFlagSet(EntityAttributes attributes, EntityAttributes flag)
            {
                return attributes.HasFlag(flag);
            }

            /// <summary>
            /// Gets the property internal for the name.
            /// </summary>
            /// <param name="name">Property name</param>
            /// <returns>Property if found else null</returns>
            internal Property.Internal GetProperty(string name)
            {
                Property.Internal property = null;
                if (_properties.Contains(name))
                {
                    property = _properties[name];
                }

                return property;
            }

            /// <summary>
            /// Rebuilds the record with new properties and carries over every other field,
            /// including aliases, metadata and source position. The constructor recomputes keys and
            /// the navigation count from the new properties. The shortcut applies only when the
            /// very dictionary this record holds is passed in.
            /// </summary>
            internal Internal Update(IEnumerable<Property.Internal> properties)
            {
                if (ReferenceEquals(properties, _properties))
                    return this;

                return new Internal(Identity, _providerName, properties,
                    _verbs, _arguments, _accessControl,
                    _baseType, DisplayName, Description,
                    _displayNamePlural, _obsolescenceReason, _attributes,
                    aliases: _aliases, metaData: _metaData,
                    sourcePositionInfo: _sourcePositionInfo, events: _events, definingQuery: _definingQuery, features: _features);
            }

            /// <summary>
            /// Parses one entity element. A missing name is reported, but parsing continues with a
            /// null name. Boolean attributes become flags, and autogenerateUri and
            /// autogenerateInstanceType are inverted into custom flags. Failed event validation or
            /// an invalid flag combination is reported and returns null. A bad defining query is
            /// reported, but the entity is still returned without a query.
            /// </summary>
            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                element.Verify("entity");

                var metaData = new MetadataCollection();
                // Attributes outside NotMetadataAttributes are collected as metadata; this
                // exclusion set keeps the structural attributes read below out of the metadata.
                MetadataCollection.ReadMetadataAttributes(element, metaData, NotMetadataAttributes);

                var name = element.ExplicitAttribute("name", null);
                if (name == null)
                {
                    context.MissingAttribute(element, "name");
                }

                string baseTypeName = null;
                // The root System.Entity, matched ignoring case, gets no base. Every other entity
                // defaults to System.Entity as its base.
                if (name != null && !name.Equals("System.Entity", StringComparison.OrdinalIgnoreCase))
                {
                    baseTypeName = element.ExplicitAttribute("base", "System.Entity");
                    if (baseTypeName == null)
                    {
                        context.MissingAttribute(element, "base");
                    }
                }

                var isInternal = false;
                var entityAttribs = EntityAttributes.Default;
                if (element.GetBool("abstract", false))
                {
                    entityAttribs |= EntityAttributes.Abstract;
                }

                if (element.GetBool("dynamic", false))
                {
                    entityAttribs |= EntityAttributes.Dynamic;
                }

                if (!element.GetBool("autogenerateUri", true))
                {
                    entityAttribs |= EntityAttributes.CustomUri;
                }

                if (!element.GetBool("autogenerateInstanceType", true))
                {
                    entityAttribs |= EntityAttributes.CustomInstanceType;
                }

                if (element.GetBool("federate", false))
                {
                    entityAttribs |= EntityAttributes.Federate;
                }

                if (element.GetBool("federated", false))
                {
                    entityAttribs |= EntityAttributes.Federated;
                }

                if (element.GetBool("excludeFromMetadata", false))
                {
                    entityAttribs |= EntityAttributes.ExcludeFromMetadata;
                }

                // isInternal is also passed to each property and verb reader, along with the
                // entity's features.
                if (element.GetBool("internal", false))
                {
                    isInternal = true;
                    entityAttribs |= EntityAttributes.Internal;
                }

                var providerName = element.Attribute("provider", null);
                var displayName = element.Attribute("displayName", null);
                var description = element.Attribute("description", null);
                var displayPlural = element.Attribute("displayNamePlural", null);
                var events = element.Attribute("events", string.Empty);
                var obsolescenceReason = element.Attribute("obsolete", null);
                // The features attribute defaults to empty and is split into separate feature
                // names.
                var features = Utils.SplitFeatures(element.Attribute("features", string.Empty));

                // Returns before any children are read when event validation fails.
                if (!EventsValidator.Validate(context, element))
                {
                    return null;
                }
                
                AccessControl.Internal accessControl =
                    global::ValteMex.Data.Entity.SchemaModel.AccessControl.Internal.Read(context, element.GetElement("accessControl"));

                // These queries are deferred. Property parsing runs only when the constructor
                // enumerates the sequence, so if a check below returns null, no property is read
                // or reported.
                IEnumerable<Property.Internal> properties =
                    from p in element.GetElements("property")
                    select Property.Internal.Read(context, p, isInternal, features);

                IEnumerable<EntityVerb.Internal> verbs =
                    from p in element.GetElements("verb")
                    select EntityVerb.Internal.Read(context, p, isInternal, features);

                IEnumerable<EntityTypeAlias.Internal> aliases =
                    from p in element.GetElements("alias")
                    select EntityTypeAlias.Internal.Read(context, p);

                XElement argsElement = element.GetElement("arguments");
                // An absent arguments element gives an empty arguments definition, so the record
                // never holds a null one.
                EntityArguments.Internal arguments = argsElement == null
                    ? new EntityArguments.Internal()
                    : EntityArguments.Internal.Read(context, argsElement);

                // The same rules as CheckArgs, checked first so that violations are reported with
                // the element's position instead of being thrown from the constructor.
                if (IsFlagSet(entityAttribs, EntityAttributes.Dynamic))
                {
                    if (IsFlagSet(entityAttribs, EntityAttributes.Federated))
                    {
                        context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Error, element,
                            string.Format("Entity '{0}' cannot be marked both dynamic and federated", name));
                        return null;
                    }

                    if (string.IsNullOrEmpty(providerName) && !IsFlagSet(entityAttribs, EntityAttributes.Federate))
                    {
                        context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Error, element,
                            string.Format("Entity '{0}' is marked non-federate dynamic, but is missing a provider attribute", name));
                        return null;
                    }
                }
                else if (!string.IsNullOrEmpty(providerName))
                {
                    context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Error, element,
                        string.Format("Entity '{0}' is specifying a provider attribute, but is not marked dynamic", name));
                    return null;
                }

                var definingQueryElement = element.GetElement("definingQuery");
                // The element's text is trimmed before parsing. An absent element leaves the
                // entity without a defining query, so it is not a view.
                string definingQuery = definingQueryElement == null ? null : definingQueryElement.Value.Trim();
                ISelectStatement query = null;
                if (definingQuery != null)
                {
                    try
                    {
                        // Disallowed constructs are reported through the callback. Exceptions from
                        // parsing become errors and leave query null.
                        query = EntityViewHelper.Parse(definingQuery, s =>
                        {
                            var error = $"The definingQuery for entity type {name} uses {s}, which is not allowed.";
                            context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Error, element,
                                error);
                        });
                    }
                    catch (Exception ex)
                    {
                        string errorDetail = String.Format(
                            CultureInfo.InvariantCulture,
                            "Entity type {0} has an invalid definingQuery. {1}",
                            name,
                            ex.Message);
                        context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Error, element,
                            errorDetail);
                    }
                }

                // The source position is taken from the element, so errors reported later during
                // Resolve can point back to it.
                return new Internal(name, providerName, properties, verbs, arguments, accessControl, baseTypeName,
                    displayName, description, displayPlural, obsolescenceReason, entityAttribs, aliases, metaData,
                    sourcePositionInfo: new SourcePositionInfo(element), events: events, definingQuery: query, features: features);
            }

            /// <summary>
            /// A federated entity whose named base is missing from the known entities is removed
            /// from the entity set and from every mapping table. This matches the silent return in
            /// Resolve for the same case.
            /// </summary>
            internal static void ProcessEntityType(ResolveDefinitionContext context, Internal entity)
            {
                if (entity.BaseTypeName != null && !context.Entities.ContainsKey(entity.BaseTypeName) &&
                    entity.IsFederated)
                {
                    context.Entities.Remove(entity.Identity);
                    context.Mappings.Remove(entity.Identity);
                    context.ProcessedMappings.Remove(entity.Identity);
                    context.RelationshipMappings.Remove(entity.Identity);
                }
            }
        }
        
        /// <summary>
        /// Compares key references by exact-case name only, not by owning entity, so GetAllKeys
        /// collapses a key that is redeclared lower in the hierarchy. The hash uses the name's own
        /// string hash, which agrees with ordinal equality.
        /// </summary>
        private class PropertyReferenceComparer : IEqualityComparer<PropertyReference>
        {
            private static readonly PropertyReferenceComparer _comparer = new PropertyReferenceComparer();

            public static PropertyReferenceComparer Default
            {
                get { return _comparer; }
            }

            public bool Equals(PropertyReference x, PropertyReference y)
            {
                return x.Name.Equals(y.Name, StringComparison.Ordinal);
            }

            public int GetHashCode(PropertyReference obj)
            {
                return obj.Name.GetHashCode();
            }
        }
    }
}
