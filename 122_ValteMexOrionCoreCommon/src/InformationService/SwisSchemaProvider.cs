/*
 * Loads entity, property, metadata and relationship descriptions through proxy queries, caches
 * them in memory, and answers lookups and navigation searches over them. Entity data (entities,
 * their base-type chains, entity metadata, properties, property metadata) is loaded on the first
 * entity access, with the queries run in that order because each step needs the entries filled by
 * the previous one. Relationship data is loaded separately on the first navigation search and
 * stored in both directions. GetRelations walks that data breadth-first from a starting entity,
 * and the GetEntityLinks overloads filter its output down to links that end at a requested entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ValteMex.Orion.Core.Common;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.InformationService
{
	/// <summary>
	/// Subclasses can adjust loaded entities and properties through the DecorateEntity and
	/// DecorateProperty hooks and can change which paths are pruned by overriding BreakSearch.
	/// </summary>
	public class SwisSchemaProvider
	{
		private readonly IInformationServiceProxyCreator proxyCreator;
		/// <summary>
		/// Stays null until EnsureInitializedEntities has finished every loading step; it is
		/// assigned only at the end, so a load that throws leaves it null and the next access runs
		/// the whole load again. Keys compare case-insensitively.
		/// </summary>
		private Dictionary<string, SwisEntity> entities; //full name -> entity
		/// <summary>
		/// Holds the downward and the upward direction of each relationship row, so an entity's
		/// list can mix both; filled only by EnsureInitializedRelations.
		/// </summary>
		private Dictionary<string, List<SwisRelation>> relations; //source entity full name -> relation; relation source is also source from user perspective
		/// <summary>
		/// Entities and properties that come back without a display name take their IsPublished
		/// value from this flag.
		/// </summary>
		private bool loadObjectWithoutDisplayname;
		
		/// <summary>
		/// No query runs here; loading is deferred to the first lookup or search.
		/// </summary>
		public SwisSchemaProvider(IInformationServiceProxyCreator swisProxyCreator)
		{
			if (swisProxyCreator == null) throw new ArgumentNullException("swisProxyCreator");
			this.proxyCreator = swisProxyCreator;
		}

		public IInformationServiceProxyCreator ProxyCreator
		{
			get { return proxyCreator; }
		}

		/// <summary>
		/// Triggers the entity load and, through TryGetEntity, rejects a null or empty name with
		/// ArgumentNullException instead of returning false.
		/// </summary>
		public bool EntityExists(string entityFullName)
		{
			SwisEntity entity;
			return TryGetEntity(entityFullName, out entity);
		}

		/// <summary>All entities sorted by their name</summary>
		public IEnumerable<SwisEntity> GetEntities()
		{
			// The returned sequence is the live value collection of the cache dictionary.
			EnsureInitializedEntities();
			return this.entities.Values;
		}

		public SwisEntity GetEntity(string entityFullName)
		{
			SwisEntity entity;
			if (!TryGetEntity(entityFullName, out entity)) throw new KeyNotFoundException("Unknown entity " + entityFullName);
			return entity;
		}

		public bool TryGetEntity(string entityFullName, out SwisEntity entity)
		{
			// An empty string is rejected the same way as null.
			if (String.IsNullOrEmpty(entityFullName)) throw new ArgumentNullException("entityFullName");
			EnsureInitializedEntities();

			// Lookup is case-insensitive because of the dictionary's comparer.
			return entities.TryGetValue(entityFullName, out entity);
		}

		/// <summary>Find any entity to which you are directly linked through navigation ("Parent DOT Port")</summary>
		public IEnumerable<SwisEntityLink> GetEntityLinks(string parent, string target, string navigationPath)
		{
			// The parent name is checked only indirectly: GetEntity throws ArgumentNullException
			// for null or empty and KeyNotFoundException for an unknown entity.
			if (String.IsNullOrEmpty(target)) throw new ArgumentNullException("target");

			var allResults = new List<SwisEntityLink>();

			//simulate the link to oneself
			var parentEntity = GetEntity(parent);
			// This match against the parent's own type chain uses default, case-sensitive string
			// comparison, while the final filter below compares FullName case-insensitively.
			if (parentEntity.BaseTypesAll.Contains(target))
			{
				allResults.Add(new SwisEntityLink
				{
					Entity = parentEntity,
					NavigationPathItems = new SwisLink[0]
				});
			}

			//execute in-memory search based on previously known relations
			allResults.AddRange(GetRelations(parent, (n) => navigationPath == null ? false : (n.NavigationPath != null && !navigationPath.StartsWith(n.NavigationPath, StringComparison.OrdinalIgnoreCase)) ));

			//return only those ones, which ends at the target
			allResults = allResults.Where(n => 
				target.Equals(n.Entity.FullName, StringComparison.OrdinalIgnoreCase) || 
				n.Entity.BaseTypesAll.Contains(target)
			).ToList();

			//filter by navigation path if needed
			if (navigationPath != null)
			{
				// The search above prunes any link whose path is not a string prefix of
				// navigationPath, so for "Parent.Port" the links "Parent" and "Parent.Port"
				// survive, and a sibling such as "Par" would pass the prefix test too; this exact,
				// case-insensitive comparison keeps only the full match. With a null
				// navigationPath nothing is pruned beyond BreakSearch and the cycle rules of
				// GetRelations.
				return allResults.Where(n => navigationPath.Equals(n.NavigationPath, StringComparison.OrdinalIgnoreCase));
			}
			else
			{
				return allResults;
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException carrying only the target name when no link matches.
		/// </summary>
		public SwisEntityLink GetEntityLink(string parent, string target, string navigationPath)
		{
			SwisEntityLink link;
			if (!TryGetEntityLink(parent, target, navigationPath, out link)) throw new KeyNotFoundException(target);
			return link;
		}

		/// <summary>
		/// basically the same as GetRelations, but filters only records where some of root entity base types is equal to user-provided entityFullName
		/// </summary>
		public IEnumerable<SwisEntityLink> GetEntityLinks(string parentEntityFullName, string entityFullName, Func<SwisEntityLink, bool> breakSearch)
		{
			// Because this is an iterator method, these checks and the loading below run on the
			// first MoveNext, not when the method is called.
			if (String.IsNullOrEmpty(parentEntityFullName)) throw new ArgumentNullException("parentEntityFullName");
			if (String.IsNullOrEmpty(entityFullName)) throw new ArgumentNullException("entityFullName");
			EnsureInitializedEntities();
			EnsureInitializedRelations();

			var parentEntity = GetEntity(parentEntityFullName);
			// Matching here is case-insensitive, unlike the navigation-path overload.
			if (parentEntity.BaseTypesAll.Contains(entityFullName, StringComparer.OrdinalIgnoreCase))
			{
				var selfEntityLink = new SwisEntityLink
				{
					Entity = parentEntity,
					NavigationPathItems = new SwisLink[0]
				};
				// If the caller rejects the self link, the enumeration ends at once and no
				// relation results are produced either.
				if (breakSearch != null && breakSearch(selfEntityLink)) yield break;

				yield return selfEntityLink;
			}

			// BaseTypesAll starts with the entity's own full name, so a link whose entity is
			// exactly entityFullName also passes.
			foreach (var entityLink in GetRelations(parentEntityFullName, breakSearch).Where(n => n.Entity.BaseTypesAll.Contains(entityFullName, StringComparer.OrdinalIgnoreCase)))
			{
				yield return entityLink;
			}
		}

		/// <summary>
		/// Takes the first result, which is the self link when it applies and otherwise the
		/// shortest path, because GetRelations yields links in breadth-first order.
		/// </summary>
		public bool TryGetEntityLink(string parent, string target, string navigationPath, out SwisEntityLink link)
		{
			var links = GetEntityLinks(parent, target, navigationPath);
			
			link = links.FirstOrDefault();
			return link != null;
		}

		/// <summary>
		/// is not checked during search for self entity link, because it's self, so it would be really useless
		/// </summary>
		protected virtual bool BreakSearch(SwisEntityLink link)
		{
			// Returns true, which makes GetRelations drop the link and not search beyond it, when
			// any step of the path has a maximum target cardinality other than Single. An empty
			// path would return false.
			if (link == null) throw new ArgumentNullException("link");
			//we don't support collections in navigation path, so just don't query them down
			if (link.NavigationPathItems.All(n => n.TargetCardinality.Max == SwisCardinalityType.Single)) return false;
			return true;
		}

		/// <summary>Get all entities to which you are directly linked through navigation ("Parent DOT Port")</summary>
		/// <param name="breakSearch">function to break search, based on returned link to some navigation path link</param>
		public IEnumerable<SwisEntityLink> GetRelations(string parentEntityFullName, Func<SwisEntityLink, bool> breakSearch)
		{
			// Like the other iterator method, argument checks and loading are deferred until
			// enumeration starts.
			if (String.IsNullOrEmpty(parentEntityFullName)) throw new ArgumentNullException("parentEntityFullname");

			EnsureInitializedEntities();
			EnsureInitializedRelations();

			// A queue gives breadth-first order, so links come out in increasing path length: all
			// one-step links before any two-step link.
			var queue = new Queue<RelationsSearchItem>();
			var initialItem = new RelationsSearchItem
			{
				Entity = GetEntity(parentEntityFullName),
				NavigationPathItems = new List<SwisLink>()
			};
			queue.Enqueue(initialItem);

			while (queue.Any())
			{
				var searchItem = queue.Dequeue();
				
				var entityBaseTypes = searchItem.Entity.BaseTypesAll;
				

				// Relations declared on any base type are followed too, so an entity inherits its
				// ancestors' navigations; the link still records the current entity, not the base
				// type, as its source.
				foreach (var entityBaseType in entityBaseTypes)
				{
					List<SwisRelation> outgoingRelations;
					if (!relations.TryGetValue(entityBaseType, out outgoingRelations)) continue;

					foreach (var relation in outgoingRelations)
					{
						SwisEntity linkEntity;
						// Relations whose target is not a loaded entity are logged and skipped.
						if (!TryGetEntity(relation.TargetType, out linkEntity))
						{
							log.DebugFormat("Missing entity from navigation {0} ({1}) -> {2}", searchItem, entityBaseType, relation.TargetType);
							continue;
						}

						// The path is copied so sibling branches queued from the same item do not
						// share one list.
						var navigationPathItems = new List<SwisLink>(searchItem.NavigationPathItems);
						// The link's display name falls back to the target entity's display name
						// when the relation has none.
						var sls = new SwisLink
						{
							Name = relation.PropertyName,
							SourceEntityName = searchItem.Entity.FullName,
							TargetEntityName = relation.TargetType,
							LinkName = relation.Name,
							DisplayName = !string.IsNullOrEmpty(relation.DisplayName) ? relation.DisplayName : linkEntity.DisplayName,
							IsChild = relation.IsDownToChild,
							SourceCardinality = relation.SourceCardinality,
							TargetCardinality = relation.TargetCardinality,
							SourceKeyNames = relation.SourceKeyNames,
							TargetKeyNames = relation.TargetKeyNames
						};
						navigationPathItems.Add(sls);
						var nextSearchItem = new RelationsSearchItem
						{
							Entity = linkEntity,
							NavigationPathItems = navigationPathItems
						};
						// NavigationPath is the dotted join of step names, e.g. steps "Parent"
						// then "Port" give "Parent.Port".
						var timelyLinkResult = new SwisEntityLink
						{
							Entity = nextSearchItem.Entity,
							NavigationPath = nextSearchItem.NavigationPath,
							IsChild = relation.IsDownToChild,
							NavigationPathItems = nextSearchItem.NavigationPathItems.ToArray()
						};

						// A link is dropped, and not expanded, when BreakSearch or the caller's
						// predicate rejects it, or when it returns to the starting entity after
						// two or more steps. A one-step relation back to the starting type is
						// still kept; the test compares only against the starting full name, not
						// its base types.
						if (BreakSearch(timelyLinkResult) || breakSearch != null && breakSearch(timelyLinkResult) || (String.Equals(relation.TargetType, parentEntityFullName, StringComparison.OrdinalIgnoreCase) && nextSearchItem.Level > 1) /*user wants to select this one*/ )
						{
							continue;
						}

						// Any path that uses the same relation name twice is dropped. Both
						// directions of a relationship share one Name, so going down and straight
						// back up, as in Nodes->Parent->Nodes, is rejected. Since every queued
						// path has distinct names, path length is bounded by the number of
						// relation names, which ends the search.
						var groups = navigationPathItems.GroupBy(n => n.LinkName).Where(n => n.Count() > 1);
						if (groups.Any()) /*be prepared for something like Nodes->Parent->Nodes*/ continue;

						// Enqueued before yielding, so a consumer that stops enumerating also
						// stops the search at this point.
						queue.Enqueue(nextSearchItem);

						yield return timelyLinkResult;
					}
				}
			}
		}

		/// <summary>
		/// Called once per entity after BaseTypesAll and BaseTypes are set but before entity
		/// metadata and properties are loaded. Entity lookups on this provider from here would
		/// start another load, because the cache field is still null.
		/// </summary>
		protected virtual void DecorateEntity(SwisEntity entity)
		{
		}

		/// <summary>
		/// Called once per property after it has been added to its entity but before property
		/// metadata is loaded.
		/// </summary>
		protected virtual void DecorateProperty(SwisEntity entity, SwisProperty property)
		{
		}
		
		private void EnsureInitializedEntities()
		{
			if (this.entities != null) return;

			//select all entities but also their base types into "BaseTypes" property
			const string xquery = 
@"--nUnit:Entities
SELECT Entity.DisplayName, Entity.DisplayNamePlural, Entity.FullName, Entity.Name, Entity.BaseType, Entity.IsAbstract as IsAbstract, NetObjectTypes.Name as NetObjectType
FROM Metadata.Entity
LEFT JOIN Orion.NetObjectTypes ON NetObjectTypes.EntityType = Entity.FullName AND NetObjectTypes.KeyPropertyIndex = 0
ORDER BY FullName";
			DataTable dt = null;
			// Each query opens its own proxy and disposes it right after the query returns.
			using (var proxy = proxyCreator.Create())
			{
				dt = proxy.Query(xquery);
			}

			
			var disName = dt.Columns["DisplayName"].Ordinal;
			var disNamePlural = dt.Columns["DisplayNamePlural"].Ordinal;
			var fullName = dt.Columns["FullName"].Ordinal;
			var name = dt.Columns["Name"].Ordinal;
			var baseType = dt.Columns["BaseType"].Ordinal;
			var isAbstract = dt.Columns["IsAbstract"].Ordinal;
			var netObjectType = dt.Columns["NetObjectType"].Ordinal;

			var entities = new Dictionary<string, SwisEntity>(StringComparer.OrdinalIgnoreCase);
			{
				SwisEntity entity = null;
				foreach (var row in dt.Rows.Cast<DataRow>())
				{
					var currentEntityFullName = row[fullName].ToString();
					// Rows arrive ordered by FullName, so repeated rows for one entity produced by
					// the join are consecutive; only the first row builds the entity and supplies
					// its NetObjectType.
					if (entity == null || entity.FullName != currentEntityFullName)
					{ //not the same entity as in previous row
						entity = new SwisEntity
						{
							DisplayName = row[disName].ToString(),
							DisplayNamePlural = row[disNamePlural].ToString(),
							FullName = currentEntityFullName,
							Name = row[name].ToString(),
							BaseType = row[baseType].ToString(),
							IsAbstract =  (bool)row[isAbstract], //make sure that the db is not returning some sort of string-like boolean; 'if( "False")'' != 'if( false )'
							IsPublished = true,
							NetObjectType = row[netObjectType].ToString()
						};
						// An entity with no display name shows its Name instead, and its published
						// state comes from the flag.
						if (string.IsNullOrEmpty(entity.DisplayName))
						{
							entity.DisplayName = entity.Name;
							entity.IsPublished = loadObjectWithoutDisplayname;
						}

						entities.Add(entity.FullName, entity);
					}
				}

				// Walks the BaseType chain for each entity, e.g. X with base Y with base Z yields
				// [X, Y, Z]. The walk stops at an empty BaseType, at a base name missing from the
				// dictionary, or when an entity already in the list comes up again, which ends
				// loops without adding the repeat.
				foreach (var entity2 in entities.Values)
				{
					var baseTypes = new List<SwisEntity>();
					var iterEntity = entity2;
					do
					{
						baseTypes.Add(iterEntity);
					}
					while (!string.IsNullOrEmpty(iterEntity.BaseType) && entities.TryGetValue(iterEntity.BaseType, out iterEntity) && !baseTypes.Contains(iterEntity)); //continue while there is some base type; there are orphans, but we don't see it now - skip them; there are loops

					//it's the entity itself and also all it's base types
					entity2.BaseTypesAll = baseTypes.Select(e => e.FullName).ToList();
					// Keeps only the chain members that SwisEntityTypeBaseUtil.Parse recognizes,
					// dropping those that parse to Unknown.
					entity2.BaseTypes = baseTypes.Select(e => SwisEntityTypeBaseUtil.Parse(e.FullName)).Where(bt => bt != SwisEntityTypeBase.Unknown).ToList();


					DecorateEntity(entity2);
				}

				// Metadata and properties are attached to the local dictionary; it becomes visible
				// through the field only after both have finished.
				LoadEntityMetadata(entities);
				LoadProperties(entities);

				this.entities = entities;
			}
		}

		/// <summary>
		/// Rows are ordered by EntityName so the resolved entity is reused across consecutive rows.
		/// </summary>
		private void LoadEntityMetadata(Dictionary<string, SwisEntity> entities)
		{
			const string xquery = "SELECT EntityName, Name as MetadataName, Value as MetadataValue FROM Metadata.EntityMetadata ORDER BY EntityName";

			DataTable dataTable = null;
			using (var proxy = proxyCreator.Create())
			{
				dataTable = proxy.Query(xquery);
			}
			
			var entityName = dataTable.Columns["EntityName"].Ordinal;
			var metadataName = dataTable.Columns["MetadataName"].Ordinal;
			var metadataValue = dataTable.Columns["MetadataValue"].Ordinal;

			{
				SwisEntity entity = null;
				foreach (var row in dataTable.Rows.Cast<DataRow>())
				{
					var currentEntityName = row[entityName].ToString();
					if (entity == null || entity.FullName != currentEntityName)
					{ //not the same as in previous row
						// For an unknown name the out parameter leaves entity null, so every
						// following row of that name is looked up again and logged again.
						if (!entities.TryGetValue(currentEntityName, out entity))
						{
							log.ErrorFormat("Entity {0} wasn't found", currentEntityName);
							continue;
						}
					}

					var mName = row[metadataName].ToString();
					var mValue = row[metadataValue].ToString();
					entity.Metadata.Add(mName, mValue);
				}
			}
		}

		/// <summary>
		/// Rows are ordered by entity and then by property, so rows of one property are consecutive
		/// and only the first one builds it. A property is passed to DecorateProperty once it is
		/// complete: when the entity changes, when the property name changes, or after the last
		/// row.
		/// </summary>
		private void LoadProperties(Dictionary<string, SwisEntity> entities)
		{
			const string xquery =
@"--nUnit:Properties
SELECT
    p.EntityName as EntityName,
    p.Name as Name,
    p.DisplayName as DisplayName,
    p.Type as Type,
    p.FilterBy as FilterBy,
    p.GroupBy as GroupBy,
    p.Values as Values,
    p.IsKey as IsKey,
    p.IsInherited as IsInherited,
    p.MinValue as MinValue,
    p.MaxValue as MaxValue
FROM Metadata.Property as p
WHERE (p.IsNavigable=false )
ORDER BY p.EntityName, p.Name";
			DataTable dataTable = null;
			using (var proxy = proxyCreator.Create())
			{
				dataTable = proxy.Query(xquery);
			}
			
			var entityName = dataTable.Columns["EntityName"].Ordinal;
			var name = dataTable.Columns["Name"].Ordinal;
			var disName = dataTable.Columns["DisplayName"].Ordinal;
			var type = dataTable.Columns["Type"].Ordinal;
			var filterBy = dataTable.Columns["FilterBy"].Ordinal;
			var groupBy = dataTable.Columns["GroupBy"].Ordinal;
			var values = dataTable.Columns["Values"].Ordinal;
			var isKey = dataTable.Columns["IsKey"].Ordinal;
			var isInherited = dataTable.Columns["IsInherited"].Ordinal;
			var minValue = dataTable.Columns["MinValue"].Ordinal;
			var maxValue = dataTable.Columns["MaxValue"].Ordinal;

			SwisEntity entity = null;
			SwisProperty property = null;
			foreach (var row in dataTable.Rows.Cast<DataRow>())
			{
				var currentEntityName = row[entityName].ToString();
				var currentPropertyName = row[name].ToString();
				if (entity == null || entity.FullName != currentEntityName)
				{ //not the same as in previous row
					if (entity != null && property != null) DecorateProperty(entity, property);
					if (!entities.TryGetValue(currentEntityName, out entity))
					{
						log.ErrorFormat("Entity {0} wasn't found", currentEntityName);
						continue;
					}

					// Reset after a successful entity switch so the name check below starts a new
					// property instead of decorating the previous one a second time.
					property = null;
				}

				if (property == null || property.Name != currentPropertyName)
				{
					if (property != null) DecorateProperty(entity, property);

					property = new SwisProperty
					{
						Name = row[name].ToString(),
						EntityName = currentEntityName,
						DisplayName = row[disName].ToString(),
						IsKey = (bool)row[isKey],
						IsPublished = true,
					};
					if (string.IsNullOrEmpty(property.DisplayName))
					{
						property.DisplayName = property.Name;
						property.IsPublished = loadObjectWithoutDisplayname;
					}


					property.DataType = row[type].ToString();
					// These flags follow the entity's recognized base types, so every property of
					// one entity gets the same values for them.
					property.IsStatistic = entity.BaseTypes.Contains(SwisEntityTypeBase.StatisticsEntity);
					property.IsManaged = entity.BaseTypes.Contains(SwisEntityTypeBase.ManagedEntity);
					// DBNull in these boolean columns is read as false.
					property.IsFilterBy = !(row[filterBy] is DBNull) && (bool)row[filterBy];
					property.IsGroupBy = !(row[groupBy] is DBNull) && (bool)row[groupBy];
					property.IsInherited = !(row[isInherited] is DBNull) && (bool)row[isInherited];
					property.UtcTimeIsInLocalTime = entity.BaseTypes.Contains(SwisEntityTypeBase.CustomPropertiesEntity);
					// DBNull gives an empty array; any other value must already be a string array.
					property.Values = (row[values] is DBNull) ? new string[0] : (string[])row[values];
					property.MinValue = row[minValue].ToString();
					property.MaxValue = row[maxValue].ToString();

					entity.Properties.Add(property.Name, property);
				}
			}
			if (property != null) DecorateProperty(entity, property);
			// Property metadata comes last because it attaches to properties created above.
			LoadPropertyMetadata(entities);
		}

		/// <summary>
		/// Follows the same grouping as LoadProperties; an unknown entity or property is logged and
		/// its row skipped, and because the out parameter then holds null, the next row of the same
		/// name is looked up and logged again.
		/// </summary>
		private void LoadPropertyMetadata(Dictionary<string, SwisEntity> entities)
		{
			const string xquery = "SELECT EntityName, PropertyName, Name as MetadataName, Value as MetadataValue FROM Metadata.PropertyMetadata ORDER BY EntityName, PropertyName";

			DataTable dataTable = null;
			using (var proxy = proxyCreator.Create())
			{
				dataTable = proxy.Query(xquery);
			}
			
			var entityName = dataTable.Columns["EntityName"].Ordinal;
			var propertyName = dataTable.Columns["PropertyName"].Ordinal;
			var metadataName = dataTable.Columns["MetadataName"].Ordinal;
			var metadataValue = dataTable.Columns["MetadataValue"].Ordinal;

			{
				SwisEntity entity = null;
				SwisProperty property = null;
				foreach (var row in dataTable.Rows.Cast<DataRow>())
				{
					var currentEntityName = row[entityName].ToString();
					var currentPropertyName = row[propertyName].ToString();
					if (entity == null || entity.FullName != currentEntityName)
					{ //not the same as in previous row
						if (!entities.TryGetValue(currentEntityName, out entity))
						{
							log.ErrorFormat("Entity {0} wasn't found", currentEntityName);
							continue;
						}

						property = null;
					}
					if (property == null || property.Name != currentPropertyName)
					{
						if (!entity.Properties.TryGetValue(currentPropertyName, out property))
						{
							log.ErrorFormat("Property {0} on {1} wasn't found", currentPropertyName, currentEntityName);
							continue;
						}
					}

					var mName = row[metadataName].ToString();
					var mValue = row[metadataValue].ToString();
					property.Metadata.Add(mName, mValue);
				}
			}
		}

		/// <summary>
		/// Each relationship row yields two relations with the same Name: a downward one keyed by
		/// SourceType and an upward one keyed by TargetType, with swapped types, property names,
		/// display names and cardinalities.
		/// </summary>
		private void EnsureInitializedRelations()
		{
			if (relations != null) return;

			// we can select relations, which are marked as "isInjected"; they are just related to interface
			// (concretized) but since you can get all known implementations of some interface, we don't need them
			string xquery =
@"--nUnit:Relations
SELECT
    SourceType, TargetType, SourcePropertyName, TargetPropertyName,
    isnull( SourcePropertyDisplayName, DisplayName) as SourcePropertyDisplayName,
    isnull( TargetPropertyDisplayName, DisplayName) as TargetPropertyDisplayName,
    SourceCardinalityMin as SourceCardinalityMin,
    SourceCardinalityMax as SourceCardinalityMax,
    TargetCardinalityMin as TargetCardinalityMin,
    TargetCardinalityMax as TargetCardinalityMax,
    Name as Name,
    SourcePrimaryKeyNames, SourceForeignKeyNames,
    TargetPrimaryKeyNames, TargetForeignKeyNames
FROM Metadata.Relationship
WHERE IsInjected='False'
";

			DataTable dataTable = null;
			using (var proxy = proxyCreator.Create())
			{
				dataTable = proxy.Query(xquery);
			}
			
			var sourceType = dataTable.Columns["SourceType"].Ordinal;
			var targetType = dataTable.Columns["TargetType"].Ordinal;
			var sourcePropertyName = dataTable.Columns["SourcePropertyName"].Ordinal;
			var targetPropertyName = dataTable.Columns["TargetPropertyName"].Ordinal;
			var sourcePropertyDisplayName = dataTable.Columns["SourcePropertyDisplayName"].Ordinal;
			var targetPropertyDisplayName = dataTable.Columns["TargetPropertyDisplayName"].Ordinal;
			var sourceCardinalityMin = dataTable.Columns["SourceCardinalityMin"].Ordinal;
			var sourceCardinalityMax = dataTable.Columns["SourceCardinalityMax"].Ordinal;
			var targetCardinalityMin = dataTable.Columns["TargetCardinalityMin"].Ordinal;
			var targetCardinalityMax = dataTable.Columns["TargetCardinalityMax"].Ordinal;
			var sourcePrimaryKeyNames = dataTable.Columns["SourcePrimaryKeyNames"].Ordinal;
			var sourceForeignKeyNames = dataTable.Columns["SourceForeignKeyNames"].Ordinal;
			var targetPrimaryKeyNames = dataTable.Columns["TargetPrimaryKeyNames"].Ordinal;
			var targetForeignKeyNames = dataTable.Columns["TargetForeignKeyNames"].Ordinal;
			var name = dataTable.Columns["Name"].Ordinal;

			
			//there are two wasys to get from A to B
			var relationsDownToChild = new Dictionary<string, List<SwisRelation>>(StringComparer.OrdinalIgnoreCase); /*also known as parent to child / downward / source to target*/
			var relationsUpToParent = new Dictionary<string, List<SwisRelation>>(StringComparer.OrdinalIgnoreCase); /*also known as child to parent / upward / target to source*/
			foreach (var row in dataTable.Rows.Cast<DataRow>())
			{
				var sourceEntityKeyNames = (string[])row[sourcePrimaryKeyNames];
				var sourceEntityFKeyNames = (string[])row[sourceForeignKeyNames];
				var targetEntityKeyNames = (string[])row[targetPrimaryKeyNames];
				var targetEntityFKeyNames = (string[])row[targetForeignKeyNames];

                

				// The downward relation takes the source primary keys as SourceKeyNames and the
				// source foreign keys as TargetKeyNames.
				var r = new SwisRelation
				{
					Name = row[name].ToString(),
					SourceType = row[sourceType].ToString(),
					TargetType = row[targetType].ToString(),
					PropertyName = row[sourcePropertyName].ToString(),
					DisplayName = row[sourcePropertyDisplayName].ToString(),
					IsDownToChild = true,
					SourceCardinality = new SwisCardinality(row[sourceCardinalityMin].ToString(), row[sourceCardinalityMax].ToString()),
					TargetCardinality = new SwisCardinality(row[targetCardinalityMin].ToString(), row[targetCardinalityMax].ToString()),
					SourceKeyNames = sourceEntityKeyNames,
					TargetKeyNames = sourceEntityFKeyNames
				};

				List<SwisRelation> outgoingRelations;
				if (!relationsDownToChild.TryGetValue(r.SourceType, out outgoingRelations))
				{
					relationsDownToChild[r.SourceType] = outgoingRelations = new List<SwisRelation>();
				}
				outgoingRelations.Add(r);


				// When the row has no target primary keys, the upward relation uses the source
				// foreign keys as its own keys; when it has no target foreign keys, it uses the
				// source primary keys as target keys.
				var r2 = new SwisRelation
				{
					Name = row[name].ToString(),
					SourceType = row[targetType].ToString(),
					TargetType = row[sourceType].ToString(),
					PropertyName = row[targetPropertyName].ToString(),
					DisplayName = row[targetPropertyDisplayName].ToString(),
					IsDownToChild = false,
					SourceCardinality = new SwisCardinality(row[targetCardinalityMin].ToString(), row[targetCardinalityMax].ToString()),
					TargetCardinality = new SwisCardinality(row[sourceCardinalityMin].ToString(), row[sourceCardinalityMax].ToString()),
					SourceKeyNames = targetEntityKeyNames.Any() ? targetEntityKeyNames : sourceEntityFKeyNames,
					TargetKeyNames = targetEntityFKeyNames.Any() ? targetEntityFKeyNames : sourceEntityKeyNames,
				};
				List<SwisRelation> outgoingRelations2;
				if (!relationsUpToParent.TryGetValue(r2.SourceType, out outgoingRelations2))
				{
					relationsUpToParent[r2.SourceType] = outgoingRelations2 = new List<SwisRelation>();
				}
				outgoingRelations2.Add(r2);
			}

			//aggregate the dictionaries to the main one
			relations = relationsDownToChild.Concat(relationsUpToParent).GroupBy(x => x.Key).ToDictionary(g => g.Key, g => g.SelectMany(kv => kv.Value).ToList());
		}



		/// <summary>
		/// One direction of a relationship: SourceType is where navigation starts, and TargetType
		/// is where it leads.
		/// </summary>
		private class SwisRelation
		{
			public string SourceType { get; set; }
			public string TargetType { get; set; }
			public string PropertyName { get; set; }
			public string DisplayName { get; set; }
			public bool IsDownToChild { get; set; }
			public SwisCardinality SourceCardinality { get; set; }
			public SwisCardinality TargetCardinality { get; set; }
			public string[] SourceKeyNames { get; set; }
			public string[] TargetKeyNames { get; set; }
			public string Name { get; set; }
		}

		/// <summary>
		/// One queued point of the breadth-first search; Level is the number of steps taken, and
		/// NavigationPath is null at level 0.
		/// </summary>
		private class RelationsSearchItem
		{
			public int Level { get { return this.NavigationPathItems.Count; } }
			public SwisEntity Entity { get; set; }
			public List<SwisLink> NavigationPathItems { get; set; }
			public string NavigationPath { get { return (this.Level == 0) ? null : string.Join( ".", this.NavigationPathItems.Select( n => n.Name)); } }
		}

		/// <summary>
		/// Shared by all instances.
		/// </summary>
		private static readonly Log log = new Log();
	}
}
