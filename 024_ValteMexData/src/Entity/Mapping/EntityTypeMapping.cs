namespace ValteMex.Data.Entity.Mapping
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using ValteMex.Data.Entity.SchemaModel;
    using ValteMex.Data.Utility;

    /// <summary>
    /// Outer schema element for one entity's storage mapping. It wraps an InternalEntityTypeMapping
    /// and, on Resolve, binds to the named entity and reports mapping errors into the context
    /// rather than throwing.
    /// </summary>
    internal class EntityTypeMapping: SchemaElement, IEntityTypeMapping
    {
        /// <summary>
        /// Set only at the end of Resolve, including the early-return path being absent: a Resolve
        /// that returns early for an unknown storage entity leaves this false.
        /// </summary>
        protected bool _resolved;
        /// <summary>
        /// Built lazily from the internal partitions on first access to Partitions and never
        /// rebuilt afterwards.
        /// </summary>
        protected ISchemaElementLookup<EntityMappingPartition> _partitions;

        private EntityType _entityType;
        private readonly MappingType _mappingType;

        public EntityTypeMapping(SchemaElement parent, InternalEntityTypeMapping internalElement)
            : this(parent, internalElement, MappingType.EntityType)
        {
        }

        protected EntityTypeMapping(SchemaElement parent, SchemaElement.InternalBase internalElement, MappingType mappingType)
            : base(parent, internalElement)
        {
            _mappingType = mappingType;
        }

        public string EntityTypeName
        {
            get { return InternalEntityTypeMappingElement.EntityTypeName; }
        }

        IEntityType IEntityTypeMapping.EntityType
        {
            get { return EntityType; }
        }

        public EntityType EntityType
        {
            get { return _entityType; }
        }

        public MappingType MappingType
        {
            get
            {
                return _mappingType;
            }
        }

        ISchemaElementLookup<IEntityMappingPartition> IEntityTypeMapping.Partitions
        {
            get { return Partitions; }
        }

        public ISchemaElementLookup<EntityMappingPartition> Partitions
        {
            get
            {
                // The outer partition wrappers are created once and cached, so every caller sees
                // the same EntityMappingPartition instances and their resolved state.
                if (_partitions == null)
                {
                    _partitions = new SchemaElementDictionary<EntityMappingPartition>(
                        InternalEntityTypeMappingElement.Partitions.Select(p => p.GetOuterSchemaElement(this)));
                }

                return _partitions;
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

        internal override void Resolve(ResolveContext context)
        {
            // Resolve is not idempotent: partitions and their fragments would be resolved a second
            // time, so a repeat call is rejected outright.
            if (_resolved)
            {
                throw new InvalidOperationException("Cannot call Resolve method multiple times.");
            }

            // Both checks only add errors and fall through, so _entityType stays null when the
            // name is empty or the entity is unknown, and the entity-specific checks below are
            // skipped.
            if (string.IsNullOrEmpty(Identity))
            {
                context.AddError(ErrorCode.InvalidName, SchemaErrorSeverity.Error, "No name specified for <entityMapping> element");
            }
            else if (!context.Schema.GetEntity(Identity, out _entityType))
            {
                string message = string.Format("Entity '{0}' not found", Identity);

                context.AddError(ErrorCode.UnknownType, SchemaErrorSeverity.Error, message);
            }

            // An entity with a defining query is reported as a view that cannot also be mapped to
            // storage; processing still continues so further errors are collected.
            if (_entityType != null && _entityType.DefiningQuery != null)
            {
                string message = string.Format("Entity '{0}' is a view, but is also mapped to storage.", Identity);

                context.AddError(ErrorCode.InvalidMapping, SchemaErrorSeverity.Error, SourceFile, LineNumber, LinePosition, message);
            }

            // Partitions are resolved before the checks below because those checks read
            // StorageEntityType, which is only bound during fragment resolution.
            Partitions.ForEach(item => item.Resolve(context));

            if (_entityType != null)
            {
                // Assumes at least one partition. ProcessMapping always supplies one partition,
                // but that partition may hold zero fragments, which is reported as an error.
                var partition = _partitions[0];
                var fragments = partition.MappingFragments;
                if (fragments.Count == 0)
                {
                    string message = string.Format("Entity '{0}' has no mapping fragments", Identity);
                    context.AddError(ErrorCode.InvalidMapping, SchemaErrorSeverity.Error, SourceFile, LineNumber, LinePosition, message);
                    return;
                }
                // The first fragment of the first partition is treated as the primary table;
                // argument and key-column checks all measure against it.
                MappingFragment primaryTableFragment = fragments[0];

                if (primaryTableFragment.StorageEntityType == null)
                {
                    string message = string.Format(
                        "Entity '{0}' is mapped to an unknown storage entity '{1}'", Identity, primaryTableFragment.StorageEntityName);
                    context.AddError(ErrorCode.InvalidMapping, SchemaErrorSeverity.Error, primaryTableFragment.SourceFile, primaryTableFragment.LineNumber, primaryTableFragment.LinePosition, message);
                    // Returning here skips the argument checks, which would otherwise dereference
                    // the null StorageEntityType, and also skips setting _resolved.
                    return;
                }

                // Take(2) stops scanning once a second fragment holding any key property is found.
                // For example, keys split across fragments A and B yield 2 and are rejected, while
                // all keys in A alone yield 1.
                if (fragments.Where(mf => _entityType.Keys.Any(kp => mf.Mappings.ContainsKey(kp.Name))).Take(2).Count() > 1)
                {
                    string message = string.Format("Cannot map key properties of entity '{0}' to different storage entities", Identity);
                    context.AddError(ErrorCode.InvalidMapping, SchemaErrorSeverity.Error, message);
                }

                // An entity with arguments must map to exactly one storage entity, and its
                // argument count must match that storage entity's count. Per-argument mapping is
                // checked only when both conditions hold.
                if (_entityType.Arguments.Count > 0 && fragments.Count > 1)
                {
                    string message = string.Format("Cannot map entity '{0}' that takes arguments to multiple storage entities", Identity);
                    context.AddError(ErrorCode.InvalidMapping, SchemaErrorSeverity.Error, message);
                }
                else if (_entityType.Arguments.Count != primaryTableFragment.StorageEntityType.Arguments.Count)
                {
                    string message = string.Format("Mismatch in number of arguments mapped between '{0}' and '{1}'", Identity, primaryTableFragment.StorageEntityType.Identity);
                    context.AddError(ErrorCode.InvalidMapping, SchemaErrorSeverity.Error, message);
                }
                else
                {
                    VerifyArgumentMappings(context);
                }
            }

            _resolved = true;
        }

        private void VerifyArgumentMappings(ResolveContext context)
        {
            foreach (EntityArgument argument in _entityType.Arguments)
            {
                // Arguments are looked up by Identity in the primary fragment's argument mappings,
                // but the error message reports argument.Name.
                if (!_partitions[0].MappingFragments[0].ArgumentMappings.ContainsKey(argument.Identity))
                {
                    string message = string.Format("Argument {0} for entity {1} is not mapped", argument.Name, Identity);
                    context.AddError(ErrorCode.InvalidMapping, SchemaErrorSeverity.Error, message);
                }
            }
        }

        /// <summary>
        /// Explicit interface bridge that converts the concrete PropertyMapping out-parameter to
        /// IPropertyMapping.
        /// </summary>
        bool IEntityTypeMapping.GetPropertyMapping(string propertyName, out IPropertyMapping propertyMapping)
        {
            PropertyMapping prop;
            var ret = GetPropertyMapping(propertyName, out prop);
            propertyMapping = prop;
            return ret;
        }

        /// <summary>
        /// Searches only the first partition, in fragment order, and returns the first fragment
        /// that maps the property. Later fragments mapping the same name are never seen.
        /// </summary>
        public bool GetPropertyMapping(string propertyName, out PropertyMapping propertyMapping)
        {
            propertyMapping = null;

            // An entity with no partitions simply has no property mappings; this is not treated as
            // an error.
            if (Partitions.Count == 0)
            {
                return false;
            }

            ISchemaElementLookup<MappingFragment> fragments = Partitions[0].MappingFragments;

            foreach (MappingFragment fragment in fragments)
            {
                if (fragment.Mappings.ContainsKey(propertyName))
                {
                    propertyMapping = fragment.Mappings[propertyName];
                    return true;
                }
            }

            return false;
        }

        internal InternalEntityTypeMapping InternalEntityTypeMappingElement
        {
            get { return (InternalEntityTypeMapping)InternalElement; }
        }

        /// <summary>
        /// Parse-time representation of an entity mapping. It holds raw partitions before merging
        /// with base mappings, and its Identity is the mapped entity's name.
        /// </summary>
        internal class InternalEntityTypeMapping : Internal<EntityTypeMapping>
        {
            private readonly SchemaElementListInternal<EntityMappingPartition.Internal> _partitions;

            /// <summary>
            /// Used for mappings synthesized in code, so it carries no source position.
            /// </summary>
            internal InternalEntityTypeMapping(string entity, IEnumerable<EntityMappingPartition.Internal> partitions)
                : this(entity, partitions, default(SourcePositionInfo))
            {
            }

            internal InternalEntityTypeMapping(string entity, IEnumerable<EntityMappingPartition.Internal> partitions, SourcePositionInfo sourcePositionInfo)
                : base(entity, null, null, sourcePositionInfo)
            {
                _partitions = new SchemaElementListInternal<EntityMappingPartition.Internal>(partitions);
            }

            /// <summary>
            /// Array overload used when rebuilding merged partitions; it also carries no source
            /// position.
            /// </summary>
            internal InternalEntityTypeMapping(string entity, EntityMappingPartition.Internal[] partitions)
                : base(entity)
            {
                _partitions = new SchemaElementListInternal<EntityMappingPartition.Internal>(partitions);
            }

            public string EntityTypeName
            {
                get { return Identity; }
            }

            public SchemaElementListInternal<EntityMappingPartition.Internal> Partitions
            {
                get { return _partitions; }
            }

            internal override EntityTypeMapping GetOuterSchemaElement(SchemaElement parent)
            {
                return new EntityTypeMapping(parent, this);
            }

            /// <summary>
            /// Takes an EntityTypeMapping denoted by a given XElement and return it in an
            /// unduplicated and unmerged format ready for the processing stage. If the provided
            /// XML element was deformed, return null.
            ///
            /// This code is the final step for the parsing stage, it accepts data gathered
            /// so far and transforms it so that it may be consumed by the processing stage.
            /// </summary>
            ///
            /// <param name="context">The parser context used to read child elements and
            /// to report missing attributes.</param>
            /// <param name="element">An XML element that contains entity, a string that
            /// represents the the entity to be mapped, and entityMappingPartition, a
            /// element where all the mapping data we are interested in resides.</param>
            ///
            /// <returns>A new InternalEntityTypeMapping that houses a potentially unsafe
            /// representation of the underlying mapping.</returns>
            internal static InternalEntityTypeMapping Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                string entityName = element.ExplicitAttribute("entity");

                if (entityName == null)
                {
                    context.MissingAttribute(element, "entity");
                    return null;
                }

                var entityMappingPartitions = new List<EntityMappingPartition.Internal>();

                // Sometimes the element we are processing is derived from tpc
                // inheritance, which is really an older way of writing the same
                // stuff as tph inheritance. Long ago, tpc style did not require
                // a mapping fragment tag, we didn't know we would need it. If we
                // detect that a element is derived from tpc and it lacks the
                // necessary mapping fragment we add it.
                if (element.HasElements && element.Elements().First().Name.LocalName.Equals("mappingFragment"))
                {
                    // Only the first child element is inspected. If it is a mappingFragment, all
                    // mappingFragment children are wrapped in a single partition and any
                    // entityMappingPartition children are ignored.
                    entityMappingPartitions.Add(new EntityMappingPartition.Internal(
                        element.GetElements("mappingFragment").Select(f => MappingFragment.Internal.Read(context, f))));

                    // As we are lacking the mapping fragment, we will also be
                    // returning a newly created InternalEntityTypeMapping instead of
                    // the standard element below.
                    return new InternalEntityTypeMapping(
                        entityName,
                        entityMappingPartitions,
                        new SourcePositionInfo(element));
                }

                // Partitions are read through a deferred Select. The list constructor is assumed
                // to materialize it, so Read on each partition runs once at that point.
                IEnumerable<EntityMappingPartition.Internal> entityMappingPartitionsct =
                    element.GetElements("entityMappingPartition").Select(p => EntityMappingPartition.Internal.Read(context, p));
                return new InternalEntityTypeMapping(
                    entityName,
                    entityMappingPartitionsct,
                    new SourcePositionInfo(element));
            }

            /// <summary>
            /// Accepts an InternalEntityTypeMapping, which is a logic holder for an
            /// entity mapping, and duplicates it so that it may contain information from
            /// its inheritance chain. This code also merges inherited and explicit data by
            /// a complicated process that must first take into account the information
            /// made available by its explicit counterpart and only append the missing
            /// mappings that should otherwise be inherited on top of the explicit
            /// mappings. After this, the mapping is guaranteed to contain all the
            /// information that it will ever need and may be safely passed to the actual
            /// data driver that is in charge of inspecting mapping information in either
            /// direction.
            ///
            /// Lazily, the method delegates much of the work to the
            /// MergePartitions method, as it mostly does the work once it
            /// obtains a complete mapping chain.
            ///
            /// Although the method depends as much as the last method on context, it uses
            /// it for its liberal list of errors. An invalid mapping may contain missing
            /// or extraneous information that could not be found in the model file and, as
            /// such, it may still be processed but not guaranteed to work. As such, the
            /// liberal list of errors ranges throughout the method, but either doesn't end
            /// the processing flow, as most are paramount, or get repeated further on.
            ///
            /// The method is called for every mapping on the callstack, but only until all
            /// mappings are registered to be consumable thanks to both the lack of an
            /// entity to map to, the lack of a overridable mapping (if the entity has no
            /// base type) and the existence of an processed and merged mapping in the
            /// ProcessedMappings list that we may simply reuse.
            ///
            /// As our merging code is a complex beast that deals with incomplete methods
            /// where the body and the head are not always compatible, be careful when
            /// working with mapping stuff.
            /// </summary>
            ///
            /// <param name="context">A ResolveDefinitionContext that houses our
            /// understanding of the model file so far</param>
            /// <param name="mapping">An InternalEntityTypeMapping that represents the
            /// mapping of a single entity</param>
            ///
            /// <returns>A single InternalEntityTypeMapping that contains inherited and
            /// explicit mapping data</returns>
            internal static InternalEntityTypeMapping ProcessMapping(ResolveDefinitionContext context, InternalEntityTypeMapping mapping)
            {
                // If we are being called on a mapping that we have registered as finished
                // previously, return it from the ProcessedMappings context list. So far
                // this can happen if a child mapping for a processed mapping is requested
                // or for Hierarchy inheritance base mappings which get requested once per
                // child.
                if (context.ProcessedMappings.Contains(mapping.Identity))
                {
                    // A cached result is returned as-is, so base mappings shared by several
                    // children are merged only once, and recursion through
                    // GetProcessedInheritedMapping stops here.
                    return context.ProcessedMappings[mapping.Identity];
                }

                // Remove duplicates of first-partition fragments:
                mapping = MergeDuplicateFirstPartitionFragmentsInMapping(mapping);

                // An entity may reference another entity to establish inheritance and we
                // later use this derivation to merge our mapping with that of the base
                // mapping. After we supply the missing information the underlying driver
                // will be able to find all the information it needs to generate a query.
                EntityType.Internal entity;

                // Every exit below records its result in ProcessedMappings before returning, so
                // later lookups of the same identity hit the cache above.
                if (!context.Entities.TryGetValue(mapping.EntityTypeName, out entity))
                {
                    // If we cannot locate the mapped entity, it may be due to
                    // a missing entity or other inconsistent model information. We produce
                    // an error and append the mapping to our list as a final product that's
                    // ready (if not usable) for consumption.
                    string message = "Entity '" + mapping.EntityTypeName +
                                     "' referenced from an entity mapping was not found";
                    context.AddError(ErrorCode.UnknownType, SchemaErrorSeverity.Error, message);

                    context.ProcessedMappings.Add(mapping);
                    return mapping;
                }

                // If the entity we found has no base type, we have completed the inheritance
                // chain 'left-ward' and know that we have been called with the base mapping
                // to another entity mapping and that we may return the mapping straight away
                // as it will fit our needs.
                if (entity.BaseTypeName == null)
                {
                    context.ProcessedMappings.Add(mapping);
                    return mapping;
                }

                // We aren't finished with the mergers, but if the base type is virtual, then
                //  we're finished:
                EntityType.Internal baseEntity;
                // A base entity that is both Federate and IsDynamic ends the chain, and the
                // derived mapping is kept without any inherited fragments.
                if (context.Entities.TryGetValue(entity.BaseTypeName, out baseEntity) &&
                    baseEntity.Federate &&
                    baseEntity.IsDynamic)
                {
                    context.ProcessedMappings.Add(mapping);
                    return mapping;
                }

                // If the entity specified an inheritance, that is, is in
                // fact derived from some other, we look up that inheritance
                // and see if it has been processed not. So far, we have not
                // postulated if an inherited mapping will be processed as the
                // entity model can rely on external information for
                // inheriting if someone cares enough to place it, so we have
                // to process entities backwards and then forwards to ensure
                // that both mappings are fully resolved. The function either
                // returns an unprocessed or processed mapping, all with the
                // possibility of being null, which indicates that we should
                // terminate processing as we cannot gain any new information
                // on this entity nor can we contribute our incomplete mapping
                // to our final results.
                InternalEntityTypeMapping baseMapping =
                    GetProcessedInheritedMapping(context, entity);

                // If we cannot gain a single bit of knowledge from the base type of the
                // current entity, we terminate our efforts in the void and append our single
                // mapping, without having inherited all our understanding, to the final
                // answer.
                if (baseMapping == null)
                {
                    context.ProcessedMappings.Add(mapping);
                    return mapping;
                }

                // If we are actually able to gain knowledge from the base by producing a
                // valid one, we take our current partition usability into account and
                // encourage the user to either populate their partitions explicitly and
                // correctly or rely on the inheritance to correctly populate them.
                InternalEntityTypeMapping currentMapping;

                // If the current mapping doesn't have any partitions, it relies entirely
                // on the inherited mapping, so we use the base mapping.
                if (mapping.Partitions.Count == 0)
                {
                    // The base mapping object itself is cached under the derived identity, so both
                    // identities share one instance whose Identity is the base name.
                    currentMapping = baseMapping;
                }

                // Otherwise, if the base mapping doesn't have any partitions, the current
                // mapping defines all mappings explicitly, so we use the unchanged current
                // mapping.
                else if (baseMapping.Partitions.Count == 0)
                {
                    // Because MergeDuplicateFirstPartitionFragmentsInMapping always yields at
                    // least one partition, this branch and the one above are reached only by a
                    // base from ProcessedMappings with no partitions, or by a derived mapping
                    // taken from the cache.
                    currentMapping = mapping;
                }

                // Finally, if both mappings have at least one partition and it seems like
                // the user was aware of inheritance and actively used it, we may throw away
                // the recursion we have done so far and accept the partitions of the base
                // mapping. Without the introduction of stacked partitions from multiple
                // mappings as a feature, we must simply assume but not fully trust that our
                // inheritance and derivation is correct and that the user makes no mistake
                // and place one table each. As such, we must pick one TPH table mapping but
                // leave a TPC/TPT table mapping alone.
                else
                {
                    // Only the first partition of each side takes part in the merge; the derived
                    // mapping's other partitions are copied through unchanged.
                    EntityMappingPartition.Internal basePartition = baseMapping.Partitions[0];
                    EntityMappingPartition.Internal partition = mapping.Partitions[0];

                    EntityMappingPartition.Internal mergedPartition =
                        MergePartitions(basePartition, partition, entity);

                    EntityMappingPartition.Internal[] mergedPartitions = mapping.Partitions.ToArray();
                    mergedPartitions[0] = mergedPartition;

                    currentMapping = new InternalEntityTypeMapping(
                        mapping.Identity,
                        mergedPartitions,
                        mapping._sourcePositionInfo);
                }

                context.ProcessedMappings.Add(currentMapping);

                return currentMapping;
            }

            private static EntityMappingPartition.Internal MergePartitions(
                EntityMappingPartition.Internal basePartition, EntityMappingPartition.Internal overridePartition, EntityType.Internal entity)
            {
                // These enumerables are deferred but are consumed only once, when the HashSet
                // below is built.
                IEnumerable<string> overrideNames = overridePartition.Fragments
                                                                     .SelectMany(overrideFragment => overrideFragment.PropertyMappings,
                                                                            (overrideFragment, propertyMapping) => propertyMapping.Property);

                // Despite the name, entity here is the derived entity. Base fragment property
                // mappings whose property has an Expression on that entity are not inherited.
                IEnumerable<string> computedPropertyNamesInBaseEntity =
                    basePartition.Fragments.SelectMany(baseFragment => baseFragment.PropertyMappings,
                                                    (baseFragment, propertyMapping) => new {baseFragment, propertyMapping})
                           .Select(pair => new {pair, property = entity.GetProperty(pair.propertyMapping.Property)})
                           .Where(item => item.property?.Expression != null)
                           .Select(item => item.pair.propertyMapping.Property);

                // Get the names of all properties mapped in the overridePartition, as well
                // as the names of all computed properties in the entity. We will not inherit
                // property mappings for these properties from the basePartition:
                var propertyNamesToExclude = new HashSet<string>(
                    overrideNames.Concat(computedPropertyNamesInBaseEntity),
                    StringComparer.OrdinalIgnoreCase);

                var mergedFragments = new HashSet<MappingFragment.Internal>(MappingFragmentComparer.Instance);

                // Throws if the override partition holds two fragments equal under
                // MappingFragmentComparer. ProcessMapping has already merged such duplicates
                // before calling here.
                var overridingFragmentDict = overridePartition.Fragments.ToDictionary(
                                                            f => f, f => f, MappingFragmentComparer.Instance);

                foreach (MappingFragment.Internal baseFragment in basePartition.Fragments)
                {
                    MappingFragment.Internal excludedBaseFragment =
                        ExcludePropertyMappingsFromFragment(baseFragment, propertyNamesToExclude);

                    MappingFragment.Internal overridingFragment = null;
                    // A base fragment for the same table, join type and flags as an override
                    // fragment is merged with it, and the override's property mappings take
                    // precedence.
                    MappingFragment.Internal finalBaseFragment =
                        overridingFragmentDict.TryGetValue(excludedBaseFragment, out overridingFragment) ?
                            MergeFragments(excludedBaseFragment, overridingFragment) :
                            excludedBaseFragment;

                    // A base fragment emptied entirely by exclusion contributes nothing and is
                    // dropped, so it cannot add an empty table join.
                    if (!IsFragmentBlank(finalBaseFragment))
                    {
                        // eliminates duplicates
                        mergedFragments.Add(finalBaseFragment);
                    }
                }

                // Add in fragments containing the overriding mapping.
                // Assumes that there is only one partition per mapping:
                foreach (MappingFragment.Internal overridingFragment in overridePartition.Fragments)
                {
                    // eliminates duplicates
                    if (!mergedFragments.Contains(overridingFragment))
                    {
                        mergedFragments.Add(overridingFragment);
                    }
                }

                // Fragment order decides which fragment Resolve treats as primary, so the order
                // produced here matters.
                return new EntityMappingPartition.Internal(mergedFragments);
            }

            /// <summary>
            /// Get an evaluation of the provided mapping and return a new mapping that
            /// doesn't contain any duplicated fragments inside its partitions. This
            /// is a function that deals while the fact that the underlying driver doesn't
            /// deal well with partitions that contain duplicate primary tables, though it
            /// is possible to work with multiple partitions guaranteeing no overlaps in
            /// mapping. As some functions now allow a merge effect, that is Base ~>
            /// Derived to accept a single partition, we forcibly ensure that mappings that
            /// contain a single partition only contain one record of the primary table.
            /// </summary>
            ///
            /// <param name="mapping">An InternalEntityTypeMapping that represents a
            /// mapping of a single entity, but which may not satisfy our need for a single
            /// primary table, all the while we permit multiple child tables.</param>
            ///
            /// <returns>A new InternalEntityTypeMapping with at least one partition and
            /// no duplicated mapping fragments in any partition.</returns>
            private static InternalEntityTypeMapping MergeDuplicateFirstPartitionFragmentsInMapping(InternalEntityTypeMapping mapping)
            {
                IEnumerable<EntityMappingPartition.Internal> partitions;

                // As sometimes we are provided with a mapping without any partition
                // mapping, we may simply provide a new partition, without any data, and
                // move on. This avoids some issues where some mappings really didn't
                // contain a single partition and we would attempt to access a partition
                // that didn't exist. At least this way it will do.
                if (mapping.Partitions.Count == 0)
                {
                    // A single empty partition is supplied so later code can index Partitions[0];
                    // the partition still has zero fragments.
                    partitions = new[] {new EntityMappingPartition.Internal(new MappingFragment.Internal[0])};
                }
                else
                {
                    // Every partition is deduplicated, not only the first as the method name
                    // suggests.
                    partitions = mapping.Partitions.Select(MergeDuplicateFragmentsInPartition);
                }

                return new InternalEntityTypeMapping(
                    mapping.Identity,
                    partitions,
                    mapping._sourcePositionInfo);
            }

            /// <summary>
            /// Get a partition that we are sure of the contents of and return a new
            /// partition that no longer contains any mapping fragments of the same table
            /// in the same partition. Each partition may contain a single overlap for the
            /// sake of inheritance and by what we assume is a safe mapping, however, if we
            /// encounter a problematic mapping where more than one fragment fits the bill,
            /// we merge the two mapping fragments into a single one. Previously we would
            /// simply terminate merging but it seems more correct to respect what little
            /// mapping the user has defined.
            /// </summary>
            ///
            /// <param name="partition">A partition that may contain multiple fragments
            /// mapping the same table</param>
            ///
            /// <returns>A new partition that no longer contains multiple primary table
            /// mappings, if any exist in the input partition.</returns>
            private static EntityMappingPartition.Internal MergeDuplicateFragmentsInPartition(EntityMappingPartition.Internal partition)
            {
                // Fragments are grouped by the same table, join type and flags. Aggregate folds
                // each group left to right, so later fragments act as overrides of earlier ones.
                // For three duplicates A, B, C the result is Merge(Merge(A,B),C).
                var returnedFragments = partition.Fragments
                                                 .GroupBy(f => f, MappingFragmentComparer.Instance)
                                                 .Select(fragmentGroup => fragmentGroup.Aggregate(MergeFragments));
                return new EntityMappingPartition.Internal(returnedFragments);
            }

            /// <summary>
            /// Take two mapping fragments and merge them together, noting that the final
            /// result is both unpredicted and might not result in a consistent property of
            /// both fragments being prominent, although it usually favors the overriding
            /// fragment.
            /// </summary>
            ///
            /// <param name="fragment">The base fragment that we receive from the
            /// consumers.</param>
            /// <param name="overridingFragment">An overriding fragment whose property
            /// mappings take precedence over those of the base fragment.</param>
            ///
            /// <returns>A newly created mapping fragment that contains both the properties
            /// of the base fragment and the overriding fragment, with precedence given to
            /// the overriding fragment.</returns>
            private static MappingFragment.Internal MergeFragments(MappingFragment.Internal fragment, MappingFragment.Internal overridingFragment)
            {
                // First we merge together all mapped properties of the base and overriding
                // fragments such that a base and an override may use an identical property
                // mapping, yet not mangle the actual result. This is a mathematical union of
                // the sets of mapping properties, as denoted by the SchemaElementIdentityComparer.
                IEnumerable<PropertyMapping.Internal> mergedPropertyMappings =
                    overridingFragment.PropertyMappings.Union(fragment.PropertyMappings, SchemaElementIdentityComparer<PropertyMapping.Internal>.Instance);

                // Next we merge the base conditions and the overriding conditions into a
                // single list of conditions, no matter which input piece of data introduced
                // the condition. Conditions are a simple type that wouldn't conflict if
                // added multiple times, so no distinctness assurances are made.
                IEnumerable<EntityTypeConditionElement.Internal> mergedConditions =
                    fragment.Conditions.Concat(overridingFragment.Conditions);

                // After we have done the inheritance merge work, we finish off by bringing
                // all the remaining attributes together into a single list by slamming it in
                // the constructor and returning our newly minted creation.
                return new MappingFragment.Internal(
                    fragment.Identity,
                    mergedPropertyMappings,
                    fragment.ArgumentMappings,
                    mergedConditions,
                    fragment.JoinType,
                    fragment.Optional,
                    fragment.Transient);
            }

            /// <summary>
            /// Returns a new fragment and leaves the input unchanged; property names are matched
            /// through the set's own comparer.
            /// </summary>
            private static MappingFragment.Internal ExcludePropertyMappingsFromFragment(
                MappingFragment.Internal fragment, ISet<string> propertyNamesToExclude)
            {
                var propertyMappings = fragment.PropertyMappings.Where(pm => !propertyNamesToExclude.Contains(pm.Property));

                return new MappingFragment.Internal(
                                                fragment.Identity,
                                                propertyMappings,
                                                fragment.ArgumentMappings,
                                                fragment.Conditions,
                                                fragment.JoinType,
                                                fragment.Optional,
                                                fragment.Transient);
            }

            /// <summary>
            /// Determine if a mapping fragment has any significant properties that would
            /// somehow alter the result. That is, if a fragment has no interesting
            /// properties, then it is blank.
            /// </summary>
            ///
            /// <param name="fragment">A mapping fragment that may or may not have zero
            /// interesting properties.</param>
            ///
            /// <returns>Whether or not a fragment is blank, specifically if it has zero
            /// sense of mapping properties, arguments or conditions.</returns>
            private static bool IsFragmentBlank(MappingFragment.Internal fragment)
            {
                // A fragment still counts as non-blank if it keeps argument mappings or
                // conditions, even when no properties remain.
                return fragment.PropertyMappings.Count == 0 &&
                       fragment.ArgumentMappings.Count == 0 &&
                       fragment.Conditions.Count == 0;
            }

            private static InternalEntityTypeMapping GetProcessedInheritedMapping(ResolveDefinitionContext context, EntityType.Internal entity)
            {
                InternalEntityTypeMapping baseMapping;

                // If the direct base is unmapped, the loop walks further up the entity chain until
                // it finds a mapped ancestor, or returns null at an unknown entity or a root. The
                // found mapping is then processed recursively.
                if (!(context.ProcessedMappings.Contains(entity.BaseTypeName)))
                {
                    // The parameter entity is reassigned while walking, so each step looks up the
                    // next ancestor's mapping.
                    while (!context.Mappings.TryGetValue(entity.BaseTypeName, out baseMapping))
                    {
                        if (!context.Entities.TryGetValue(entity.BaseTypeName, out entity) || entity.BaseTypeName == null)
                        {
                            return null;
                        }
                    }

                    baseMapping = ProcessMapping(context, baseMapping);
                }
                else
                {
                    baseMapping = context.ProcessedMappings[entity.BaseTypeName];
                }

                return baseMapping;
            }
        }

        /// <summary>
        /// Equality by Identity alone, using ordinal and case-sensitive comparison. A null Identity
        /// would throw in GetHashCode.
        /// </summary>
        private class SchemaElementIdentityComparer<T> : IEqualityComparer<T> where T : SchemaElement.InternalBase
        {
            public static readonly SchemaElementIdentityComparer<T> Instance = new SchemaElementIdentityComparer<T>();

            public bool Equals(T x, T y)
            {
                if (x == y)
                {
                    return true;
                }
                else if (x == null || y == null)
                {
                    return false;
                }

                return string.Equals(x.Identity, y.Identity);
            }

            public int GetHashCode(T element)
            {
                return element.Identity.GetHashCode();
            }
        }

        /// <summary>
        /// Fragments count as the same table mapping when their Identity matches ignoring case and
        /// their join type, Optional and Transient flags are all equal.
        /// </summary>
        private class MappingFragmentComparer : IEqualityComparer<MappingFragment.Internal>
        {
            public static readonly MappingFragmentComparer Instance = new MappingFragmentComparer();

            public bool Equals(MappingFragment.Internal x, MappingFragment.Internal y)
            {
                if (x == y)
                {
                    return true;
                }
                else if (x == null || y == null)
                {
                    return false;
                }

                return string.Equals(x.Identity, y.Identity, StringComparison.OrdinalIgnoreCase) &&
                        x.JoinType == y.JoinType &&
                        x.Optional == y.Optional &&
                        x.Transient == y.Transient;
            }

            public int GetHashCode(MappingFragment.Internal element)
            {
                // The hash uses the same case-insensitive comparer as Equals, so fragments that
                // are equal always hash alike. Multiplication binds tighter than XOR, so each
                // field is scaled before combining.
                return StringComparer.OrdinalIgnoreCase.GetHashCode(element.Identity) * 31 ^
                       element.JoinType.GetHashCode() * 15 ^
                       element.Optional.GetHashCode() * 7 ^
                       element.Transient.GetHashCode();
            }
        }
    }
}
