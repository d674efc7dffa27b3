/*
 * Loads entity, property and relationship metadata from the information service, using proxies
 * from the injected creator, and answers navigation questions over that metadata.
 * EnsureInitializedEntities runs the entity query and resolves each entity's base-type chain. It
 * then calls LoadProperties, which attaches properties and sets their declaration types through
 * DecorateProperty and the application type repository. EnsureInitializedRelations builds a map
 * from type name to relations in both directions, and GetRelations walks that map breadth-first to
 * produce SwisEntityLink paths. Both caches fill on first use and are not refreshed, so every
 * public lookup calls the matching Ensure method before reading them; the link, child and parent
 * lookups filter GetRelations' output by target type, navigation path or cardinality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Logging;
using System.Data;

namespace ValteMex.Orion.Core.Reporting
{
    internal sealed class SwisPropertyProvider
    {
        /// <summary>
        /// One logger shared by all instances; it is used for missing entities in navigation,
        /// unknown entities in the property data, bad aggregation metadata and unresolved
        /// application types.
        /// </summary>
        private static readonly Log log = new Log();
        private readonly IInformationServiceProxyCreator proxyCreator;

        /// <summary>
        /// Used only by DecorateProperty, to find an application type definition that can override
        /// a property's declaration type and default transform and unit.
        /// </summary>
        private readonly IApplicationTypeRepository applicationTypes;

        // all entities, lexical sorted
        private Dictionary<string, SwisEntity> entities;

        // relations in directed tree
        private Dictionary<string, List<SwisRelation>> relationsAll;

        /// <summary>
        /// Copied into IsReporting of an entity or property whose display name is empty; a later
        /// "reporting" metadata row for the same item still overrides it, because metadata rows are
        /// applied after the item is created.
        /// </summary>
        private bool loadObjectWithoutDisplayname = false;
        /// <summary>
        /// No query runs here; the entity, property and relation queries run later, on the first
        /// lookup that needs them.
        /// </summary>
        public SwisPropertyProvider(IInformationServiceProxyCreator swisProxyCreator, IApplicationTypeRepository applicatinTypes)
        {
            // Both dependencies are required, so a missing one fails at construction rather than
            // at the first query.
            if (swisProxyCreator == null)
                throw new ArgumentNullException("swisProxyCreator");
            if (applicatinTypes == null)
                throw new ArgumentNullException("displayTypeRepository");

            this.proxyCreator = swisProxyCreator;
            this.applicationTypes = applicatinTypes;
        }

        public IInformationServiceProxyCreator ProxyCreator
        {
            get { return this.proxyCreator; }
        }

        /// <summary>
        /// Same lookup as TryGetEntity, but an unknown name throws KeyNotFoundException; a null or
        /// empty name still throws ArgumentNullException from TryGetEntity.
        /// </summary>
        public SwisEntity GetEntity(string entityFullName)
        {
            SwisEntity tmp;
            if (!this.TryGetEntity(entityFullName, out tmp))
                throw new KeyNotFoundException("Unknown entity " + entityFullName);
            return tmp;
        }

        public bool EntityExists(string entityFullName)
        {
            SwisEntity tmp;
            return this.TryGetEntity(entityFullName, out tmp);
        }

        /// <summary>
        /// Returns the cached dictionary's values collection, so callers get the same SwisEntity
        /// instances that every other lookup returns.
        /// </summary>
        public IEnumerable<SwisEntity> GetEntities()
        {
            EnsureInitializedEntities();

            return entities.Values;
        }

        /// <summary>
        /// The cache is keyed with OrdinalIgnoreCase, so "orion.nodes" finds an entity stored as
        /// "Orion.Nodes"; an empty name throws instead of returning false.
        /// </summary>
        public bool TryGetEntity(string entityFullName, out SwisEntity entity)
        {
            if (string.IsNullOrEmpty(entityFullName))
            {
                throw new ArgumentNullException("entityFullName");
            }

            EnsureInitializedEntities();

            return entities.TryGetValue(entityFullName, out entity);
        }

        /// <summary>
        /// Takes the first link GetEntityLinks yields, so when the parent itself has the requested
        /// type in its base-type chain, the self link with an empty path wins over any real
        /// navigation.
        /// </summary>
        public bool TryGetEntityLink(string parentEntityFullName, string entityFullName, out SwisEntityLink link)
        {
            link = GetEntityLinks(parentEntityFullName, entityFullName).FirstOrDefault();
            return link != null;
        }

        /// <summary>
        /// The break predicate prunes any link whose NavigationPath is not a case-insensitive
        /// prefix of the requested path, so the search only grows along that path; the first exact
        /// match is returned. For "Node.Interfaces", a link with path "Node" is extended, one with
        /// "Volumes" is dropped. Because the prefix test works on characters, "Node" also passes
        /// for "NodeX.Y".
        /// </summary>
        public bool TryGetEntityLink(string parentEntityFullName, string entityFullName, string navigationPath, out SwisEntityLink link)
        {
            if (string.IsNullOrEmpty(navigationPath))
                return TryGetEntityLink(parentEntityFullName, entityFullName, out link);

            link = GetEntityLinks(parentEntityFullName,
                                  entityFullName,
                                  l => l.NavigationPath != null && !navigationPath.StartsWith(l.NavigationPath, StringComparison.OrdinalIgnoreCase)).
                                  FirstOrDefault(n => string.Equals(n.NavigationPath, navigationPath, StringComparison.OrdinalIgnoreCase));
            return link != null;
        }

        /// <summary>
        /// Passes no break predicate, so no link is pruned.
        /// </summary>
        public IEnumerable<SwisEntityLink> GetEntityLinks(string parentEntityFullName, string entityFullName)
        {
            return GetEntityLinks(parentEntityFullName, entityFullName, null);
        }

        /// <summary>
        /// Being an iterator, this method runs nothing until the first MoveNext; the argument
        /// checks, cache loading and the unknown-parent exception all happen at enumeration time,
        /// not at the call.
        /// </summary>
        public IEnumerable<SwisEntityLink> GetEntityLinks(string parentEntityFullName, string entityFullName, Func<SwisEntityLink, bool> breakSearch)
        {
            if (string.IsNullOrEmpty(parentEntityFullName))
            {
                throw new ArgumentNullException("parentEntityFullName");
            }
            if (string.IsNullOrEmpty(entityFullName))
            {
                throw new ArgumentNullException("entityFullName");
            }

            EnsureInitializedEntities();
            EnsureInitializedRelations();
            SwisEntity entity = GetEntity(parentEntityFullName);

            // BaseTypesAll starts with the entity's own full name, so asking for the parent's own
            // type, or any of its base types, matches here.
            if (entity.BaseTypesAll.Contains(entityFullName, StringComparer.OrdinalIgnoreCase))
            {
                //self entity
                var link = new SwisEntityLink()
                {
                    Entity = entity,
                    NavigationPathItems = new SwisLink[] { }
                };
                // Rejecting the self link ends the whole enumeration, so no related entity is
                // searched at all in that case.
                if (breakSearch != null && breakSearch(link))
                    yield break;

                yield return link;
            }

            // Filtering on BaseTypesAll means that asking for a base type matches every derived
            // entity reached, each with its own path.
            foreach (var link in GetAllRelatedEntities(parentEntityFullName, breakSearch).Where(n => n.Entity.BaseTypesAll.Contains(entityFullName, StringComparer.OrdinalIgnoreCase)))
                yield return link;
        }

        /// <summary>
        /// Throws KeyNotFoundException with both names when neither a self link nor any related
        /// link matches.
        /// </summary>
        public SwisEntityLink GetEntityLink(string parentEntityFullName, string entityFullName)
        {
            SwisEntityLink link;
            if (!this.TryGetEntityLink(parentEntityFullName, entityFullName, out link))
                throw new KeyNotFoundException(string.Format("No relation from '{0}' to '{1}'", parentEntityFullName, entityFullName));
            return link;
        }

        /// <summary>
        /// Uses the same prefix pruning and exact path match as the TryGetEntityLink overload, but
        /// throws with the path in the message instead of returning false.
        /// </summary>
        public SwisEntityLink GetEntityLink(string parentEntityFullName, string entityFullName, string navigationPath)
        {
            if (string.IsNullOrEmpty(navigationPath))
                return GetEntityLink(parentEntityFullName, entityFullName);

            var entityLink = GetEntityLinks(parentEntityFullName,
                                            entityFullName,
                                            l => l.NavigationPath != null && !navigationPath.StartsWith(l.NavigationPath, StringComparison.OrdinalIgnoreCase)).
                                  FirstOrDefault(n => string.Equals(n.NavigationPath, navigationPath, StringComparison.OrdinalIgnoreCase));

            if (entityLink == null)
                throw new KeyNotFoundException(string.Format("No relation from '{0}' to '{1}' via {2}", parentEntityFullName, entityFullName, navigationPath));

            return entityLink;
        }

        /// <summary>
        /// The predicate always returns false, so the full breadth-first set of reachable links is
        /// produced.
        /// </summary>
        public IEnumerable<SwisEntityLink> GetAllRelatedEntities(string parentEntityFullName)
        {
            return GetAllRelatedEntities(parentEntityFullName, entity => false);
        }

        /// <summary>
        /// Only relationsAll is searched, which holds both directions of every loaded relationship.
        /// </summary>
        public IEnumerable<SwisEntityLink> GetAllRelatedEntities(string parentEntityFullName, Func<SwisEntityLink, bool> breakSearch)
        {
            EnsureInitializedEntities();
            EnsureInitializedRelations();

            return GetRelations(relationsAll, parentEntityFullName, breakSearch);
        }

        public IEnumerable<SwisEntityLink> GetChildEntities(string parentEntityFullName)
        {
            return GetChildEntities(parentEntityFullName, entity => false);
        }

        /// <summary>
        /// A link counts as a child when no step on its path has Many as the maximum on its source
        /// side. GetRelations never yields a link with an empty path, so the All test is never
        /// vacuously true here.
        /// </summary>
        public IEnumerable<SwisEntityLink> GetChildEntities(string parentEntityFullName, Func<SwisEntityLink, bool> breakSearch)
        {
            EnsureInitializedEntities();
            EnsureInitializedRelations();

            // select children
            return GetAllRelatedEntities(parentEntityFullName, breakSearch).Where(n => n.NavigationPathItems.All(i => i.SourceCardinality.Max != CardinalityType.Many));
        }

        public IEnumerable<SwisEntityLink> GetParentEntities(string parentEntityFullName)
        {
            return GetParentEntities(parentEntityFullName, entity => false);
        }

        /// <summary>
        /// A link counts as a parent only when every step is Many on the source side and not Many
        /// on the target side.
        /// </summary>
        public IEnumerable<SwisEntityLink> GetParentEntities(string parentEntityFullName, Func<SwisEntityLink, bool> breakSearch)
        {
            EnsureInitializedEntities();
            EnsureInitializedRelations();

            // select parent
            return GetAllRelatedEntities(parentEntityFullName, breakSearch)
                .Where(n => n.NavigationPathItems.All(i => i.SourceCardinality.Max == CardinalityType.Many && i.TargetCardinality.Max != CardinalityType.Many));
        }

        /// <summary>
        /// Delegates with no navigation path, so every child link is kept before searching for the
        /// child entity.
        /// </summary>
        public IEnumerable<SwisEntityLink> GetParentEntities(string parentEntityFullname, string childEntity)
        {
            return GetParentEntities(parentEntityFullname, childEntity, null, entity => false);
        }

        public IEnumerable<SwisEntityLink> GetParentEntities(string parentEntityFullname, string childEntity, Func<SwisEntityLink, bool> breakSearch)
        {
            return GetParentEntities(parentEntityFullname, childEntity, null, breakSearch);
        }

        /// <summary>
        /// Delegates with a predicate that never prunes.
        /// </summary>
        public IEnumerable<SwisEntityLink> GetParentEntities(string parentEntityFullname, string childEntity, string navigationPath)
        {
            return GetParentEntities(parentEntityFullname, childEntity, navigationPath, entity => false);
        }

        /// <summary>
        /// Yields the hops that lead from the parent to each occurrence of childEntity, then the
        /// parent's self link, then the parent's ordinary parents. Argument checks are deferred to
        /// enumeration, like every iterator here. With a navigationPath, a child link is kept if
        /// its path is null or occurs anywhere inside navigationPath (a substring test, not a
        /// prefix test); with no navigationPath every child link is kept.
        /// </summary>
        public IEnumerable<SwisEntityLink> GetParentEntities(string parentEntityFullname, string childEntity, string navigationPath, Func<SwisEntityLink, bool> breakSearch)
        {
            EnsureInitializedEntities();
            EnsureInitializedRelations();

            if (string.IsNullOrEmpty(parentEntityFullname))
                throw new ArgumentNullException("parentEntityFullname");
            if (string.IsNullOrEmpty(childEntity))
                throw new ArgumentNullException("childEntity");

            // select all childrens matching the condition
            List<SwisEntityLink> childEntries =
                GetChildEntities(parentEntityFullname, breakSearch).
                    Where(n => navigationPath != null ? (n.NavigationPath != null ? navigationPath.IndexOf(n.NavigationPath, StringComparison.OrdinalIgnoreCase) != -1 : true) : true).
                    ToList();

            // The search resumes after each match, so every occurrence of childEntity in the list
            // is handled, each yielding its own copy of the parent's self link.
            int offset = 0;
            int index;
            // The child list keeps GetRelations' breadth-first order, so the hops leading to a
            // match sit before it. For [A "X", B "X.Y", C "X.Y.Z"] with C as the child, the walk
            // back from index 2 skips C, yields B and then A, and stops at index -1.
            while ((index = childEntries.FindIndex(offset, n => string.Equals(n.Entity.FullName, childEntity, StringComparison.OrdinalIgnoreCase))) != -1)
            {
                int i = index;
                SwisEntityLink entry;
                do
                {
                    // The walk moves backwards one entry at a time and stops at the first adjacent
                    // pair where the later path does not contain the earlier one; this Contains is
                    // case-sensitive.
                    entry = childEntries[i--];
                    // returns only if it is child entry we are looking for
                    if (!string.Equals(entry.Entity.FullName, childEntity, StringComparison.OrdinalIgnoreCase))
                        yield return entry;
                } while (i >= 0 && childEntries[i + 1].NavigationPath != null && childEntries[i].NavigationPath != null && childEntries[i + 1].NavigationPath.Contains(childEntries[i].NavigationPath));

                // check parent entry
                yield return GetEntityLink(parentEntityFullname, parentEntityFullname);

                offset = index + 1;
            }

            // The parent's own parents use the same break predicate but not navigationPath, and
            // they are yielded even when childEntity was never found.
            var parentEntryFound = GetParentEntities(parentEntityFullname, breakSearch);
            foreach (var parentEntry in parentEntryFound)
                yield return parentEntry;
        }

        /// <summary>
        /// Breadth-first search from the root entity. Each queue item carries its own copy of the
        /// path, so branches never share lists. Relations are looked up for every name in the
        /// current entity's BaseTypesAll, so relations declared on a base type are followed from
        /// derived entities too. Termination rests on three checks: the visited check, the rule
        /// against returning to the root, and the rule against a repeated link name.
        /// </summary>
        private IEnumerable<SwisEntityLink> GetRelations(Dictionary<string, List<SwisRelation>> mapping, string parentEntityFullName, Func<SwisEntityLink, bool> breakSearch = null)
        {
            Queue<RelationsSearchItem> entitiesToProcess = new Queue<RelationsSearchItem>();
            var entity = GetEntity(parentEntityFullName);
            entitiesToProcess.Enqueue(new RelationsSearchItem() { Entity = entity, NavigationPathItems = new List<SwisLink>() });
            while (entitiesToProcess.Any())
            {
                var entityCurrent = entitiesToProcess.Dequeue();
                var entityTypes = entityCurrent.Entity.BaseTypesAll;
                // visited entities
                var visitedEntities = entityCurrent.NavigationPathItems.Select(x => x.SourceEntityName).ToArray();
                // visitedEntities holds the source of each step on the path, which is the root and
                // every earlier hop but not the current entity itself.
                foreach (string entity1 in entityTypes)
                {
                    List<SwisRelation> relations;
                    if (mapping.TryGetValue(entity1, out relations))
                    {
                        foreach (SwisRelation relation in relations)
                        {
                            // prevent circle from source -> target
                            if (string.Equals(relation.SourceType, relation.TargetType, StringComparison.OrdinalIgnoreCase) && relation.IsInjected)
                                continue;

                            // prevent circle from root entity (level 0) to itself
                            if (string.Equals(relation.TargetType, parentEntityFullName, StringComparison.OrdinalIgnoreCase) && entityCurrent.Level > 0)
                                continue;

                            // test if target entity was already visited
                            if (visitedEntities.Contains(relation.TargetType))
                                continue;

                            // query in pair link
                            SwisEntity currentEntity;
                            // A relation whose target is not among the loaded entities is logged
                            // at debug level and skipped, so it never appears in any path.
                            if (!this.TryGetEntity(relation.TargetType, out currentEntity))
                            {
                                log.DebugFormat("Missing entity from navigation {0} ({1}) -> {2}", entityCurrent, entity1, relation.TargetType);
                                continue;
                            }

                            // "Orion.Sites" is reached only as a direct neighbour of the root and
                            // is never reached through another hop.
                            if (currentEntity.FullName.Equals("Orion.Sites") && entityCurrent.Level > 0)
                                continue;

                            // The new path is a copy of the current one plus this relation's step,
                            // leaving the current item's path untouched for its other relations.
                            var entry = new RelationsSearchItem()
                            {
                                Entity = currentEntity,
                                NavigationPathItems = new List<SwisLink>(entityCurrent.NavigationPathItems)
                            };
                            // The step's display name falls back to the target entity's display
                            // name when the relation's display name is empty.
                            entry.NavigationPathItems.Add(new SwisLink()
                            {
                                Name = relation.PropertyName,
                                SourceEntityName = entityCurrent.Entity.FullName,
                                TargetEntityName = relation.TargetType,
                                LinkName = relation.Name,
                                DisplayName = !string.IsNullOrEmpty(relation.DisplayName) ? relation.DisplayName : currentEntity.DisplayName,
                                IsChild = relation.IsDownToChild,
                                SourceCardinality = relation.SourceCardinality,
                                TargetCardinality = relation.TargetCardinality,
                                SourceKeyNames = relation.SourceKeyNames,
                                TargetKeyNames = relation.TargetKeyNames,
                                AllowReporting = relation.AllowReporting
                            });

                            // check cardinality of relation to avoid duplication N:1 - N:1
                            if (!entry.NavigationPathItems.GroupBy(n => n.LinkName).Where(n => n.Count() > 1).Any())
                            {
                                // Both directions of one relationship carry the same Name, so the
                                // test above rejects any path that goes out and back across the
                                // same relationship; for example A to B and back to A through
                                // relationship R.
                                SwisEntityLink entityLink = new SwisEntityLink()
                                {
                                    Entity = entry.Entity,
                                    IsChild = relation.IsDownToChild,
                                    NavigationPathItems = entry.NavigationPathItems.ToArray()
                                };

                                // A link rejected by the predicate is neither yielded nor
                                // expanded, which prunes its whole subtree.
                                if (breakSearch == null || !breakSearch(entityLink))
                                {
                                    // The scan flags a path that mixes multiplicities: a second
                                    // many-to-many step, a step that is Many on its target side
                                    // after one that was Many on its source side, or the reverse.
                                    // Many-to-many steps do not update srcCardinality or
                                    // trgCardinality.
                                    bool badCardinality = false;
                                    CardinalityType srcCardinality = CardinalityType.Single;
                                    CardinalityType trgCardinality = CardinalityType.Single;
                                    bool nNRelationFound = false;
                                    foreach (SwisLink navigationPathItem in entry.NavigationPathItems)
                                    {
                                        // Despite its name, this flag is true unless the step
                                        // carries an explicit true reporting value; only such
                                        // steps can mark the path as bad. Example: step 1 has
                                        // source Many and target single, setting srcCardinality to
                                        // Many; step 2 has target Many and no reporting value, so
                                        // badCardinality becomes true.
                                        bool allowReporting = !navigationPathItem.AllowReporting.HasValue || !navigationPathItem.AllowReporting.Value;

                                        // A many-to-many step is tested only against earlier
                                        // many-to-many steps, and then skips the one-sided checks
                                        // below.
                                        if (navigationPathItem.TargetCardinality.Max == CardinalityType.Many
                                            && navigationPathItem.SourceCardinality.Max == CardinalityType.Many)
                                        {
                                            if (nNRelationFound && allowReporting)
                                                badCardinality = true;

                                            nNRelationFound = true;
                                            continue;
                                        }

                                        // The target side is tested first, so a step that is Many
                                        // only on its source side is handled by the else branch.
                                        if (navigationPathItem.TargetCardinality.Max == CardinalityType.Many)
                                        {
                                            if (srcCardinality == CardinalityType.Many && allowReporting)
                                                badCardinality = true;
                                            trgCardinality = navigationPathItem.TargetCardinality.Max;
                                        }
                                        else if (navigationPathItem.SourceCardinality.Max == CardinalityType.Many)
                                        {
                                            if (trgCardinality == CardinalityType.Many && allowReporting)
                                                badCardinality = true;
                                            srcCardinality = navigationPathItem.SourceCardinality.Max;
                                        }
                                    }

                                    // A flagged path or an injected relation is neither yielded
                                    // nor expanded. A relation whose source type is
                                    // "System.Entity" is still yielded but not expanded further.
                                    if (!badCardinality && !relation.IsInjected)
                                    {
                                        // system entity is base type for everything and we are not looking for it
                                        if (!string.Equals(relation.SourceType, "System.Entity", StringComparison.OrdinalIgnoreCase))
                                            entitiesToProcess.Enqueue(entry);

                                        yield return entityLink;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // directed tree - all relation that entity have (and can use it)
        // Dictionary<typename, List<link to typedefinition>>

        private void EnsureInitializedRelations()
        {
            // A non-null relationsAll marks the relations as loaded; it is assigned only at the
            // end, so a failure while reading rows leaves it null and the next call reruns the
            // query.
            if (relationsAll != null)
                return;

            // get all link between INetworkObject entities
            DataTable dtRelations = null;
            // The query returns only relations that are not injected and are not turned off by
            // "reporting" metadata. Relations of base type System.Reliance are returned only when
            // that metadata is explicitly true.
            using (var proxy = proxyCreator.Create())
                dtRelations = proxy.Query(
                    @"--nUnit:Relations
SELECT r.SourceType, r.TargetType, r.SourcePropertyName, r.TargetPropertyName,
isnull( r.SourcePropertyDisplayName, r.DisplayName) as SourcePropertyDisplayName,
isnull( r.TargetPropertyDisplayName, r.DisplayName) as TargetPropertyDisplayName,
r.SourceCardinalityMin as SourceCardinalityMin,
r.SourceCardinalityMax as SourceCardinalityMax,
r.TargetCardinalityMin as TargetCardinalityMin,
r.TargetCardinalityMax as TargetCardinalityMax,
r.Name as Name,
r.SourcePrimaryKeyNames, r.SourceForeignKeyNames, r.TargetPrimaryKeyNames, r.TargetForeignKeyNames,r.IsInjected, m.Value AS ReportingValue
FROM Metadata.Relationship r
LEFT JOIN Metadata.RelationshipMetadata m ON m.RelationshipName=r.Name AND m.Name='reporting'
WHERE (r.IsInjected=false) AND isnull(m.Value, true)=true
AND (r.BaseType != 'System.Reliance' OR m.Value = true ) --ingore Reliance, unless it's manually selected for reporting
");
            // The two groupings compare keys with OrdinalIgnoreCase; relations leaving a source
            // type go in the first, relations leaving a target type in the second.
            var relationGrouping = new Dictionary<string, List<SwisRelation>>(StringComparer.OrdinalIgnoreCase);
            var relationGroupingDownToChild = new Dictionary<string, List<SwisRelation>>(StringComparer.OrdinalIgnoreCase);
            // Column ordinals are resolved once by name, so each row is read by index instead of
            // by column lookup.
            var t = dtRelations.Rows.Cast<DataRow>();

            var sSourceTypeColumn = dtRelations.Columns["SourceType"].Ordinal;
            var sTargetTypeColumn = dtRelations.Columns["TargetType"].Ordinal;
            var sSourcePropertyNameColumn = dtRelations.Columns["SourcePropertyName"].Ordinal;
            var sTargetPropertyNameColumn = dtRelations.Columns["TargetPropertyName"].Ordinal;
            var sSourcePropertyDisplayNameColumn = dtRelations.Columns["SourcePropertyDisplayName"].Ordinal;
            var sTargetPropertyDisplayNameColumn = dtRelations.Columns["TargetPropertyDisplayName"].Ordinal;
            var sSourceCardinalityMinColumn = dtRelations.Columns["SourceCardinalityMin"].Ordinal;
            var sSourceCardinalityMaxColumn = dtRelations.Columns["SourceCardinalityMax"].Ordinal;
            var sTargetCardinalityMinColumn = dtRelations.Columns["TargetCardinalityMin"].Ordinal;
            var sTargetCardinalityMaxColumn = dtRelations.Columns["TargetCardinalityMax"].Ordinal;
            var sSourcePrimaryKeyNamesColumn = dtRelations.Columns["SourcePrimaryKeyNames"].Ordinal;
            var sSourceForeignKeyNamesColumn = dtRelations.Columns["SourceForeignKeyNames"].Ordinal;
            var sTargetPrimaryKeyNamesColumn = dtRelations.Columns["TargetPrimaryKeyNames"].Ordinal;
            var sTargetForeignKeyNamesColumn = dtRelations.Columns["TargetForeignKeyNames"].Ordinal;
            var sIsInjectedColumn = dtRelations.Columns["IsInjected"].Ordinal;
            var sNameColumn = dtRelations.Columns["Name"].Ordinal;
            var sReportingColumn = dtRelations.Columns["ReportingValue"].Ordinal;

            foreach (DataRow relationRow in t)
            {
                // These four key-name columns are cast directly to string arrays, so every row
                // must carry arrays there; any other value throws InvalidCastException.
                var idPropertyNames = (string[])relationRow[sSourcePrimaryKeyNamesColumn];
                var fkPropertyNames = (string[])relationRow[sSourceForeignKeyNamesColumn];
                var idTargetPropertyNames = (string[])relationRow[sTargetPrimaryKeyNamesColumn];
                var fkTargetPropertyNames = (string[])relationRow[sTargetForeignKeyNamesColumn];
                // AllowReporting stays null when the row has no reporting metadata; any other
                // value must parse as a boolean, or bool.Parse throws FormatException.
                bool? allowReporting = null;
                if (relationRow[sReportingColumn] != DBNull.Value && relationRow[sReportingColumn] != null)
                    allowReporting = bool.Parse(relationRow[sReportingColumn].ToString());

                // The forward direction goes from source to target, is marked IsDownToChild and is
                // keyed by the source type.
                var down = new SwisRelation()
                {
                    Name = relationRow[sNameColumn].ToString(),
                    SourceType = relationRow[sSourceTypeColumn].ToString(),
                    TargetType = relationRow[sTargetTypeColumn].ToString(),
                    PropertyName = relationRow[sSourcePropertyNameColumn].ToString(),
                    DisplayName = relationRow[sSourcePropertyDisplayNameColumn].ToString(),
                    IsDownToChild = true,
                    SourceCardinality = new FieldCardinality(relationRow[sSourceCardinalityMinColumn].ToString(), relationRow[sSourceCardinalityMaxColumn].ToString()),
                    TargetCardinality = new FieldCardinality(relationRow[sTargetCardinalityMinColumn].ToString(), relationRow[sTargetCardinalityMaxColumn].ToString()),
                    SourceKeyNames = idPropertyNames,
                    TargetKeyNames = fkPropertyNames,
                    IsInjected = Convert.ToBoolean(relationRow[sIsInjectedColumn]),
                    AllowReporting = allowReporting
                };

                List<SwisRelation> downList;
                if (!relationGrouping.TryGetValue(down.SourceType, out downList))
                    relationGrouping[down.SourceType] = downList = new List<SwisRelation>();
                downList.Add(down);

                // The reverse direction swaps types, property names, display names and
                // cardinalities. For its key names it uses the target's primary and foreign keys
                // when present, and otherwise falls back to the source's foreign and primary keys.
                var up = new SwisRelation()
                {
                    Name = relationRow[sNameColumn].ToString(),
                    SourceType = relationRow[sTargetTypeColumn].ToString(),
                    TargetType = relationRow[sSourceTypeColumn].ToString(),
                    PropertyName = relationRow[sTargetPropertyNameColumn].ToString(),
                    DisplayName = relationRow[sTargetPropertyDisplayNameColumn].ToString(),
                    IsDownToChild = false,
                    SourceCardinality = new FieldCardinality(relationRow[sTargetCardinalityMinColumn].ToString(), relationRow[sTargetCardinalityMaxColumn].ToString()),
                    TargetCardinality = new FieldCardinality(relationRow[sSourceCardinalityMinColumn].ToString(), relationRow[sSourceCardinalityMaxColumn].ToString()),
                    SourceKeyNames = idTargetPropertyNames.Any() ? idTargetPropertyNames : fkPropertyNames,
                    TargetKeyNames = fkTargetPropertyNames.Any() ? fkTargetPropertyNames : idPropertyNames,
                    IsInjected = Convert.ToBoolean(relationRow[sIsInjectedColumn]),
                    AllowReporting = allowReporting
                };


                List<SwisRelation> upList;
                if (!relationGroupingDownToChild.TryGetValue(up.SourceType, out upList))
                    relationGroupingDownToChild[up.SourceType] = upList = new List<SwisRelation>();
                upList.Add(up);
            }

            // GroupBy and ToDictionary use the default comparer here, so relationsAll matches keys
            // case-sensitively, unlike the two groupings it merges. A type that is the source of
            // some relations and the target of others gets one merged list.
            relationsAll = relationGrouping.Concat(relationGroupingDownToChild).GroupBy(x => x.Key).ToDictionary(g => g.Key, g => g.SelectMany(kv => kv.Value).ToList());
        }

        /// <summary>
        /// Builds the entity cache in three steps: one SwisEntity per full name with its metadata
        /// flags, then the base-type chain of each entity, then its properties. this.entities is
        /// assigned last, so any exception, such as bool.Parse failing on a metadata value, leaves
        /// the cache unset and the next call retries.
        /// </summary>
        private void EnsureInitializedEntities()
        {
            // A non-null entities field marks the entities as loaded, and it is never reset.
            if (this.entities != null)
                return;

            // The query returns only entities that have a non-injected property or a property with
            // reporting metadata set to true. Each metadata entry of an entity gives a separate
            // row, ordered by full name.
            const string queryEntities = @"--nUnit:Entities
        SELECT e.displayname, 
               e.displaynameplural, 
               e.fullname, 
               e.NAME, 
               e.basetype, 
               e.metadata.NAME  AS MetadataName, 
               e.metadata.value AS MetadataValue, 
               e.isabstract     AS IsAbstract,
               e.federate       AS Federate 
        FROM   metadata.entity e 
               INNER JOIN(SELECT e.fullname 
                          FROM   metadata.property p 
                                 INNER JOIN metadata.entity AS e 
                                         ON p.entityname = e.fullname 
                          WHERE  p.isinjected = false 
                                  OR ( p.metadata.NAME = 'reporting' 
                                       AND Toupper(p.metadata.value) = 'TRUE' ) 
                          GROUP  BY p.entityname)p 
                       ON e.fullname = p.fullname 
        ORDER  BY fullname 
             ";
            DataTable rawEntities;
            // The proxy is disposed as soon as the query returns; all parsing works on the
            // in-memory DataTable.
            using (var proxy = proxyCreator.Create())
                rawEntities = proxy.Query(queryEntities);

            var sdnColumn = rawEntities.Columns["DisplayName"].Ordinal;
            var pdnColumn = rawEntities.Columns["DisplayNamePlural"].Ordinal;
            var fnColumn = rawEntities.Columns["FullName"].Ordinal;
            var nnColumn = rawEntities.Columns["Name"].Ordinal;
            var btColumn = rawEntities.Columns["BaseType"].Ordinal;
            var metaNameColumn = rawEntities.Columns["MetadataName"].Ordinal;
            var metaValueColumn = rawEntities.Columns["MetadataValue"].Ordinal;
            var isAbstractColumn = rawEntities.Columns["IsAbstract"].Ordinal;
            var federateColumn = rawEntities.Columns["Federate"].Ordinal;

            // Keys compare with OrdinalIgnoreCase, which is what makes TryGetEntity
            // case-insensitive.
            var targetEntities = new Dictionary<string, SwisEntity>(StringComparer.OrdinalIgnoreCase);
            SwisEntity entity = null;
            foreach (DataRow dataRow in rawEntities.Rows.Cast<DataRow>())
            {
                var fullName = dataRow[fnColumn].ToString();
                // Rows of one entity must be adjacent, which the ORDER BY provides; if they were
                // not, the second Add for the same name would throw ArgumentException.
                if (entity == null || entity.FullName != fullName)
                {
                    entity = new SwisEntity()
                    {
                        DisplayName = dataRow[sdnColumn].ToString(),
                        DisplayNamePlural = dataRow[pdnColumn].ToString(),
                        FullName = fullName,
                        Name = dataRow[nnColumn].ToString(),
                        BaseType = dataRow[btColumn].ToString(),
                        IsAbstract = (bool)dataRow[isAbstractColumn],
                        Federate = (bool)dataRow[federateColumn]
                    };
                    // An entity without a display name shows its short Name instead.
                    if (string.IsNullOrEmpty(entity.DisplayName))
                    {
                        entity.DisplayName = entity.Name;
                        entity.IsReporting = this.loadObjectWithoutDisplayname;
                    }
                    targetEntities.Add(entity.FullName, entity);
                }

                // A row with no metadata name only creates or repeats its entity; there is no flag
                // to set.
                if (dataRow[metaNameColumn] == DBNull.Value)
                    continue;
                string name = dataRow[metaNameColumn].ToString();
                string value = dataRow[metaValueColumn].ToString();
                // Unknown metadata names are ignored; a known name whose value is not "true" or
                // "false" makes bool.Parse throw and aborts loading.
                switch (name)
                {
                    case "reportingSource":
                        entity.IsReportingSource = bool.Parse(value);
                        break;
                    case "reportingSourceDynamic":
                        entity.IsReportingSourceDynamic = bool.Parse(value);
                        break;
                    case "reportingLabel":
                        entity.IsReportingLabel = bool.Parse(value);
                        break;
                    case "reportingSourceEntity":
                        entity.IsReportingSourceEntity = bool.Parse(value);
                        break;
                    case "reporting":
                        entity.IsReporting = bool.Parse(value);
                        break;
                    case "reportingGroup":
                        entity.IsReportingGroup = bool.Parse(value);
                        break;
                    case "reportingNavigation":
                        entity.IsReportingNavigation = Boolean.Parse(value);
                        break;
                }
            }

            //Get Base Types All for all entities
            foreach (SwisEntity e in targetEntities.Values)
            {
                // The chain starts with the entity itself and follows BaseType through the loaded
                // entities. It stops at an empty base type, a base type that was not loaded, or a
                // repeat. For A with base B and B with base C, BaseTypesAll is [A, B, C].
                List<SwisEntity> list = new List<SwisEntity>();
                SwisEntity current = e;
                do
                {
                    //entity already in list, prevent duplication or infinite loop
                    if (list.Contains(current))
                        break;

                    list.Add(current);
                } while (!string.IsNullOrEmpty(current.BaseType) && targetEntities.TryGetValue(current.BaseType, out current));

                e.BaseTypesAll = list.Select(e1 => e1.FullName).ToList();
                // Only names that SwisEntityBaseTypeUtil recognizes become BaseTypes; Unknown
                // results are dropped, so BaseTypes can be shorter than BaseTypesAll.
                e.BaseTypes = list.Select(e1 => SwisEntityBaseTypeUtil.Parse(e1.FullName)).Where(bt => bt != SwisEntityBaseType.Unknown).ToList();
            }

            // LoadProperties reads each entity's BaseTypes, so it must run after the chains above
            // are resolved.
            this.LoadProperties(targetEntities);
            this.entities = targetEntities;
        }
        /// <summary>
        /// Groups consecutive rows first by entity and then by property name; both groupings rely
        /// on the query's ORDER BY. A property is finished by DecorateProperty when the next
        /// property or entity begins, and its list is assigned to the entity when the entity
        /// changes.
        /// </summary>
        private void LoadProperties(Dictionary<string, SwisEntity> entities)
        {
            // Only properties that are not navigable are loaded. IsFavorite is a constant false
            // column in this query.
            string queryProperties = @"--nUnit:Properties
SELECT
p.EntityName as EntityName,
p.Name as Name,
p.DisplayName as DisplayName,
p.Type as Type,
p.Metadata.Name as MetadataName,
p.Metadata.Value as MetadataValue,
p.FilterBy as FilterBy,
p.GroupBy as GroupBy,
p.Values as Values,
p.IsKey as IsKey,
p.IsInherited as IsInherited,
p.MinValue as MinValue,
p.MaxValue as MaxValue,
p.Description,
p.Units,
false as IsFavorite
FROM Metadata.Property as p INNER JOIN Metadata.Entity as e ON p.EntityName = e.FullName
WHERE ( p.IsNavigable=false )
ORDER BY p.EntityName, p.Name";
            DataTable rawProperties;
            using (var proxy = proxyCreator.Create())
                rawProperties = proxy.Query(queryProperties);

            // EntityName
            var entityNameColumn = rawProperties.Columns["EntityName"].Ordinal;
            var nameColumn = rawProperties.Columns["Name"].Ordinal;
            var displayNameColumn = rawProperties.Columns["DisplayName"].Ordinal;
            var typeColumn = rawProperties.Columns["Type"].Ordinal;
            var metaNameColumn = rawProperties.Columns["MetadataName"].Ordinal;
            var metaValueColumn = rawProperties.Columns["MetadataValue"].Ordinal;
            var filterByColumn = rawProperties.Columns["FilterBy"].Ordinal;
            var groupByColumn = rawProperties.Columns["GroupBy"].Ordinal;
            var valuesColumn = rawProperties.Columns["Values"].Ordinal;
            var isKeyColumn = rawProperties.Columns["IsKey"].Ordinal;
            var isInheritedColumn = rawProperties.Columns["IsInherited"].Ordinal;
            var minValueColumn = rawProperties.Columns["MinValue"].Ordinal;
            var maxValueColumn = rawProperties.Columns["MaxValue"].Ordinal;
            var descriptionColumn = rawProperties.Columns["Description"].Ordinal;
            var unitsColumn = rawProperties.Columns["Units"].Ordinal;
            var isFavoriteColumn = rawProperties.Columns["IsFavorite"].Ordinal;

            List<SwisProperty> properties = null;
            SwisEntity entity = null;
            SwisProperty property = null;
            foreach (DataRow dataRow in rawProperties.Rows.Cast<DataRow>())
            {
                var entityName = dataRow[entityNameColumn].ToString();
                var propertyName = dataRow[nameColumn].ToString();

                // A change of entity name finishes the previous entity: its last property is
                // decorated and its list is attached.
                if (entity == null || entity.FullName != entityName)
                {
                    if (entity != null)
                    {
                        if (property != null)
                            DecorateProperty(property);
                        entity.Properties = properties;
                    }
                    // A row for an entity that is not in the dictionary is logged and skipped.
                    // entity becomes null here, so every further row of that entity takes this
                    // branch and logs again.
                    if (!entities.TryGetValue(entityName, out entity))
                    {
                        log.ErrorFormat("Entity {0} wasn't found", entityName);
                        continue;
                    }
                    properties = new List<SwisProperty>();
                    property = null;
                }

                // A change of property name, compared case-sensitively, starts a new property
                // after decorating the previous one; the rows that follow for the same name only
                // add metadata.
                if (property == null || property.Name != propertyName)
                {
                    if (property != null)
                        DecorateProperty(property);
                    property = new SwisProperty()
                    {
                        Name = dataRow[nameColumn].ToString(),
                        EntityName = entityName,
                        DisplayName = dataRow[displayNameColumn].ToString(),
                        IsKey = (bool)dataRow[isKeyColumn]
                    };
                    // A property without a display name shows its Name instead, and its
                    // IsReporting comes from the same field as for entities.
                    if (string.IsNullOrEmpty(property.DisplayName))
                    {
                        property.DisplayName = property.Name;
                        property.IsReporting = this.loadObjectWithoutDisplayname;
                    }

                    property.DataDeclaration.DataType = new DataType(dataRow[typeColumn].ToString());
                    // These flags come from the owning entity's resolved BaseTypes, not from the
                    // property row.
                    property.DataDeclaration.IsStatistic = entity.BaseTypes.Contains(SwisEntityBaseType.StatisticsEntity);
                    property.DataDeclaration.IsManaged = entity.BaseTypes.Contains(SwisEntityBaseType.ManagedEntity);
                    property.DataDeclaration.IsFilterBy = !(dataRow[filterByColumn] is DBNull) && (bool)dataRow[filterByColumn];
                    property.DataDeclaration.IsGroupBy = !(dataRow[groupByColumn] is DBNull) && (bool)dataRow[groupByColumn];
                    property.DataDeclaration.IsInherited = !(dataRow[isInheritedColumn] is DBNull) && (bool)dataRow[isInheritedColumn];

                    // Properties of a custom properties entity start with UtcTimeIsInLocalTime
                    // true, and the useUtcInReports case below cannot turn it off.
                    property.DataDeclaration.UtcTimeIsInLocalTime = entity.BaseTypes.Contains(SwisEntityBaseType.CustomPropertiesEntity);
                    // A missing Values column becomes an empty array, which DecorateProperty reads
                    // as "not enumerated".
                    property.DataDeclaration.Values = dataRow[valuesColumn] is DBNull ? new string[0] : (string[])dataRow[valuesColumn];

                    property.DataDeclaration.MinValue = dataRow[minValueColumn].ToString();
                    property.DataDeclaration.MaxValue = dataRow[maxValueColumn].ToString();

                    property.DataDeclaration.Description = dataRow[descriptionColumn].ToString();
                    property.DataDeclaration.Units = dataRow[unitsColumn].ToString();

                    property.DataDeclaration.IsFavorite = !(dataRow[isFavoriteColumn] is DBNull) && (bool)dataRow[isFavoriteColumn];

                    properties.Add(property);
                }

                // A row without metadata only creates or repeats its property.
                if (dataRow[metaNameColumn] == DBNull.Value)
                    continue;
                string name = dataRow[metaNameColumn].ToString();
                string value = dataRow[metaValueColumn].ToString();
                // Unknown metadata names are ignored; "reporting" and "useUtcInReports" use
                // bool.Parse and throw on non-boolean values.
                switch (name)
                {
                    case "reportingCategory":
                        property.ReportingCategory = value;
                        break;
                    case "reporting":
                        property.IsReporting = bool.Parse(value);
                        break;
                    case "applicationType":
                        property.DataDeclaration.ApplicationType = value;
                        break;
                    case "defaultAggregation":
                        Aggregate aggregate;
                        // "avg" is accepted as an alias for Average. Other values are parsed
                        // case-insensitively against the enum names; anything unknown becomes NotSpecified
                        // and is logged.
                        if (value.Equals("avg", StringComparison.OrdinalIgnoreCase))
                        {
                            aggregate = Aggregate.Average;
                        }
                        else if (!Enum.TryParse(value, true, out aggregate))
                        {
                            aggregate = Aggregate.NotSpecified;
                            log.ErrorFormat("Property '{0}:{1}' metadata '{2}' definition in SWIS schema is invalid. Cannot parse value '{3}'.", entityName, propertyName, name, value);
                        }

                        property.DataDeclaration.DefaultAggregation = aggregate;
                        break;
                    case "sampleValue":
                        property.DataDeclaration.SampleValue = value;
                        break;
                    case "useUtcInReports":
                        // The flag is only raised, never lowered: once it is true, a later
                        // useUtcInReports row is skipped. So "true" then "false" leaves it true.
                        if (property.DataDeclaration.UtcTimeIsInLocalTime == false)
                            property.DataDeclaration.UtcTimeIsInLocalTime = bool.Parse(value);
                        break;
                }
            }
            // The last property and the last entity have no following row to trigger their
            // finishing step, so they are finished here.
            if (entity != null && property != null)
                DecorateProperty(property);
            if (entity != null)
                entity.Properties = properties;
        }

        /// <summary>
        /// Sets the declaration type. The order of precedence, from lowest to highest, is: the type
        /// derived from the data type, then Enumerated when the property has values, then the
        /// DeclarationType of a matching application type, which overrides both.
        /// </summary>
        private void DecorateProperty(SwisProperty property)
        {
            // Both checks throw ArgumentNullException, the second one naming the declaration
            // rather than a parameter.
            if (property == null)
                throw new ArgumentNullException("property");

            var declaration = property.DataDeclaration;
            if (declaration == null)
                throw new ArgumentNullException("declaration");

            // Starts from the type derived from the data type; the steps below can replace it.
            var declarationType = DataDeclarationTypeHelper.GetDataDeclarationType(declaration.DataType);

            // Values is never null here, because LoadProperties stores an empty array when the
            // column is missing.
            if (declaration.Values.Length > 0)
            {
                declarationType = DataDeclarationType.Enumerated;
            }
            // get additional information from displaytype definition
            ApplicationType displayType;
            // An application type named in metadata is tried first. When it is named but not
            // found, only a verbose log is written and no fallback is tried. When none is named,
            // the data type's name is tried, then the name of the declaration's DeclType as it
            // stands before this method assigns it.
            if (!this.applicationTypes.TryGetDefinition(declaration.ApplicationType, out displayType))
            {
                if (!string.IsNullOrEmpty(declaration.ApplicationType))
                    log.VerboseFormat("DisplayType [{0}] not found for {1}.{2}", declaration.ApplicationType, property.EntityName, property.Name);
                else if (!this.applicationTypes.TryGetDefinition(declaration.DataType.ToString(), out displayType))
                    this.applicationTypes.TryGetDefinition(declaration.DeclType.ToString(), out displayType);
            }

            // A definition found by any of these lookups replaces the declaration type and also
            // supplies the default transform and data unit ids.
            if (displayType != null)
            {
                declarationType = displayType.DeclarationType;
                declaration.DefaultTransformId = displayType.DefaultTranformId;
                declaration.DefaultDataUnitId = displayType.DefaultDataUnitId;
            }

            // DeclType is written only here, after all the precedence steps have run.
            declaration.DeclType = declarationType;
        }

        /// <summary>
        /// One direction of a relationship, as stored in relationsAll under its SourceType. Both
        /// directions of the same relationship share Name, which GetRelations uses to reject paths
        /// that cross one relationship twice.
        /// </summary>
        private class SwisRelation
        {
            public string SourceType { get; set; }
            public string TargetType { get; set; }

            public string PropertyName { get; set; }
            public string DisplayName { get; set; }
            public bool IsDownToChild { get; set; }

            public FieldCardinality SourceCardinality { get; set; }
            public FieldCardinality TargetCardinality { get; set; }

            public string[] SourceKeyNames { get; set; }
            public string[] TargetKeyNames { get; set; }

            public string Name { get; set; }
            public bool IsInjected { get; set; }

            public bool? AllowReporting { get; set; }
        }

        /// <summary>
        /// Queue entry for GetRelations: an entity reached and the path of steps that led to it
        /// from the root.
        /// </summary>
        private class RelationsSearchItem
        {
            public SwisEntity Entity { get; set; }
            public List<SwisLink> NavigationPathItems { get; set; }
            /// <summary>
            /// Level is the number of steps, so the root is 0 and its direct neighbours are 1.
            /// </summary>
            public int Level { get { return this.NavigationPathItems.Count; } }
            /// <summary>
            /// Joins the step property names with dots, for example "Interfaces" then "Node" gives
            /// "Interfaces.Node"; it is null at the root.
            /// </summary>
            public string NavigationPath { get { return this.Level == 0 ? null : string.Join(".", this.NavigationPathItems.Select(n => n.Name)); } }
        }
    }
}
