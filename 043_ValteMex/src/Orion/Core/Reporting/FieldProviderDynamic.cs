/*
 * Describes a data source's reportable schema as groups, categories and fields, all built from
 * entity and property metadata that a SwisPropertyProvider resolves relative to the data source's
 * master entity. Groups come first, categories are gathered per group, and fields are read per
 * category through a CategoryID string that category building writes and GetFields(string) parses
 * back. When several categories reach the same target entity by different navigation paths, a
 * recursive pass over their path items works out disambiguating names. These names rename level-0
 * categories or are appended to field owner names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Reporting.Exceptions;
using ValteMex.Orion.Core.Strings;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting
{
	internal class FieldProviderDynamic : IDataSourceFieldProvider
	{
		private readonly SwisPropertyProvider provider;
		private readonly DataSource dataSource;


		private const string TimeAxisFieldName = "ObservationTimestamp";

		/// <summary>
		/// Both arguments are required and are checked eagerly.
		/// </summary>
		public FieldProviderDynamic(SwisPropertyProvider provider,DataSource dataSource)
		{
			if (provider == null) throw new ArgumentNullException("provider");
			if (dataSource == null) throw new ArgumentNullException("dataSource");
			this.dataSource = dataSource;
			this.provider = provider;
		}
		#region group
		/// <summary>
		/// Iterator, so provider calls run only on enumeration. The master entity group is always
		/// yielded first and has no navigation path. Related entities follow, and
		/// SwisEntityLink.EntityComparer removes duplicates, so an entity reached by several paths
		/// yields one group built from whichever link comes first.
		/// </summary>
		public IEnumerable<FieldsGroup> GetGroups()
		{
            yield return new FieldsGroup
            {
                DisplayName = provider.GetEntity(dataSource.MasterEntity).DisplayName,
                GroupID = dataSource.MasterEntity
            };
 
			var children = provider
					.GetAllRelatedEntities(dataSource.MasterEntity,n => n.Entity.FullName == dataSource.MasterEntity)
					.Where(n=>IsGroupEntity(n)).Distinct(SwisEntityLink.EntityComparer);

            foreach (var n in children)
			{
				yield return new FieldsGroup
				{
					DisplayName = n.Entity.DisplayName,
					GroupID = n.Entity.FullName,
					NavigationPath = n.NavigationPath,
					NavigationPathItems = GetLinks(n.NavigationPathItems)
				};
			}
             
		}

		/// <summary>
		/// Materialised as an array because the decoupling pass relies on Length and indexing by
		/// level.
		/// </summary>
		private NavigationLinkItem[] GetLinks( IEnumerable<SwisLink> links )
		{
			return links.Select(n => new NavigationLinkItem
			{
				Name = n.Name,
				DisplayName = n.DisplayName,
				IsChild = n.IsChild,
				SourceCardinality = n.SourceCardinality,
				TargetCardinality = n.TargetCardinality,
				SourceKeyNames = n.SourceKeyNames,
				TargetKeyNames = n.TargetKeyNames,
				SourceEntityName = n.SourceEntityName,
				TargetEntityName = n.TargetEntityName
			}).ToArray();
		}
		#endregion

		#region categories
		/// <summary>
		/// Categories of every group are flattened and then disambiguated together. Unlike
		/// GetFields, no de-duplication by CategoryID is applied here.
		/// </summary>
		public IEnumerable<FieldsCategory> GetCategories()
		{
			return ResolveCategories(GetGroups().SelectMany(n=>GetCategoriesPure(n.GroupID)));
		}
			
		/// <summary>
		/// Only an explicit false hides an entity; an unset flag means visible.
		/// </summary>
		private  bool IsVisible(SwisEntity entity)
		{
			if (entity.IsReporting != null) {
				return entity.IsReporting.Value;
			}
			return true;
		}
		private  bool IsVisible(SwisProperty property)
		{
			if (property.IsReporting != null)
			{
				return property.IsReporting.Value;
			}
			return true;
		}

		/// <summary>
		/// An explicit IsReportingGroup flag wins; otherwise only master entities count as groups.
		/// </summary>
		private  bool IsGroupEntity(SwisEntityLink entityLink)
		{
			var entity = entityLink.Entity;
			if (entity.IsReportingGroup != null)
			{
                return entity.IsReportingGroup.Value;
			}
			return DataSourceMasterEntityProvider.IsMasterEntity(entity);
		}

		/// <summary>
		/// Collects links from the master entity whose navigation path touches the group entity,
		/// either as source or as target, and yields their categories ordered by NavigationPath.
		/// </summary>
		private IEnumerable<FieldsCategory> GetCategoriesPure(string groupId)
		{
			if (string.IsNullOrEmpty(groupId)) throw new ArgumentNullException("groupId");
			var entity = groupId;
			// The predicate returns true at once for entities with IsReportingNavigation false.
			// Otherwise it returns false when no path item starts at the group, when the entity is
			// not a group entity, or when it is the group itself.
			var list = (provider
				.GetAllRelatedEntities(dataSource.MasterEntity, n =>
				{
					if (n.Entity.IsReportingNavigation == false)
					{
						return true;
					}
					if (n.NavigationPathItems.Any(x => x.SourceEntityName.Equals(entity, StringComparison.OrdinalIgnoreCase))== false)
					{
						return false;
					}
                    if (IsGroupEntity(n) == false)
					{
						return false;
					}
                    if (n.Entity.FullName.Equals(entity, StringComparison.OrdinalIgnoreCase))
					{
						return false;
					}
					return true;
				}).Where(n => n.NavigationPathItems.Any(i=> i.TargetEntityName.Equals(entity, StringComparison.OrdinalIgnoreCase) || i.SourceEntityName.Equals(entity, StringComparison.OrdinalIgnoreCase)))
				).ToList();

			// The master group also gets the master entity's own link, so its direct properties
			// are categorised.
			if (entity.Equals(dataSource.MasterEntity, StringComparison.OrdinalIgnoreCase))
			{
				list.Add(provider.GetEntityLink(dataSource.MasterEntity, entity));
			}

			foreach (var link in list.OrderBy(n=>n.NavigationPath))
			{
				foreach (var category in GetCategories(link, entity))
				{
					yield return category;
				}
			}
		}

        /// <summary>
        /// Yields one category per distinct ReportingCategory among the entity's visible
        /// properties, and nothing at all when the entity itself is hidden and visibility is
        /// checked.
        /// </summary>
        private IEnumerable<FieldsCategory> GetCategories(SwisEntityLink link, string groupEntity, bool checkEntityVisibility = true)
        {
			if (checkEntityVisibility && IsVisible(link.Entity) == false) yield break;

			foreach (var property in link.Entity.Properties.Where(IsVisible).ToLookup(n=>n.ReportingCategory ))
			{
				// The counter is reset for each property. LastOrDefault enumerates the whole path,
				// so every item gets its index in order.
				int index = 0;
				var fieldRef = link.NavigationPathItems.Select(x => new {level = index++, data = x}).LastOrDefault(x => x.data.SourceEntityName.Equals(groupEntity, StringComparison.OrdinalIgnoreCase));

				// Example: Level 3 with path A->B, B->C, C->D and group B gives parentLevel 1 (the
				// last item starting at B), so level is 2. With group D the last target matches,
				// parentLevel becomes 3, and level is 0.
				var parentLevel = (fieldRef == null || link.NavigationPathItems.Last().TargetEntityName.Equals(groupEntity, StringComparison.OrdinalIgnoreCase)) ? link.Level : fieldRef.level;
				var level = link.Level - parentLevel;
                var displayName = level == 0 && !string.IsNullOrEmpty(link.Entity.DisplayNamePlural) ? link.Entity.DisplayNamePlural : link.Entity.DisplayName;
                
                if (!string.IsNullOrEmpty(property.Key))
                {
                    // For example, the display name "Nodes" with category "Status" becomes
                    // "Nodes->Status".
                    displayName = string.Join("->", new[] { displayName, property.Key });
                }

                // CategoryID is "entity|category" or "entity|category|path". A null category joins
                // as empty, giving "entity||path", which GetFields reads back as null.
                var navigationPath = link.NavigationPath;
                yield return new FieldsCategory
                {
					DisplayName = displayName,
					CategoryID = navigationPath == null ? string.Join("|", new[] {link.Entity.FullName, property.Key}) :  string.Join("|", new[] {link.Entity.FullName, property.Key, navigationPath}),
					NavigationPath = navigationPath,
					Level = link.Level - parentLevel,
					NavigationPathItems = GetLinks(link.NavigationPathItems)
				};
			}

		}

		/// <summary>
		/// Disambiguation here only compares categories of this one group.
		/// </summary>
		public IEnumerable<FieldsCategory> GetCategories(string groupId)
		{
            return ResolveCategories(GetCategoriesPure(groupId));
		}
		#endregion

		/// <summary>
		/// DecouplingDisplayName stays null when the category needs no renaming.
		/// </summary>
		private sealed class FieldsCategoryDecoupling
		{
			public FieldsCategory Category;
			public string DecouplingDisplayName;
		}

		/// <summary>
		/// Decoupling runs as soon as this is called, but the rename is applied lazily, and only to
		/// level-0 categories, by changing the category's DisplayName in place.
		/// </summary>
		private IEnumerable<FieldsCategory> ResolveCategories(IEnumerable<FieldsCategory> categories )
		{
			return DeCouplingCategories(categories).Select(n =>
			{
				if ( string.IsNullOrEmpty(n.DecouplingDisplayName) == false && n.Category.Level == 0 )
				{
					n.Category.DisplayName = n.DecouplingDisplayName;
				}
				return n.Category;
			});
		}

		/// <summary>
		/// At each level, items whose path has already ended are leaves. The rest are grouped by
		/// the display name of their path item at that level. The name is extended only when that
		/// level branches: at level 0 the branch name replaces the master name, and deeper down it
		/// is appended with "-&gt;".
		/// </summary>
		private void DeCouplingCategories( IEnumerable<FieldsCategoryDecoupling> items, int level, string decouplingName)
		{
			var leftItems = items.Where(n => n.Category.NavigationPathItems.Length <= level);
			var otherItems = items.Where(n => n.Category.NavigationPathItems.Length > level).GroupBy(n=>n.Category.NavigationPathItems[level].DisplayName);

			var count = otherItems.Count();
			// Example: two categories with one-item paths named "Parent" and "Child" split here.
			// Each recurses to level 1 as a leaf named "Parent" or "Child".
			if ( count > 1 )
			{
                foreach (var x in otherItems)
                {
                    DeCouplingCategories( x , level + 1, level == 0 ? x.Key : decouplingName + "->" + x.Key);
                }
            }
            else if (count == 1)
            {
                DeCouplingCategories(otherItems.First(), level + 1, decouplingName);
            }

            // Leaves are named after the recursion below them. A leaf whose own display name
            // already equals the accumulated name stays null. Multi-item paths combine both names
            // through the resource format, and single-item paths take the accumulated name alone.
            foreach (var items1 in leftItems)
			{
				if (items1.Category.DisplayName != decouplingName)
				{
					items1.DecouplingDisplayName = items1.Category.NavigationPathItems.Length > 1 ? string.Format(Resources2.WEBCODE_YK0_2, items1.Category.DisplayName,
						                               decouplingName) : decouplingName;
				}
			}
		}

		/// <summary>
		/// Only categories with a non-empty path whose last item targets the same entity as another
		/// category are decoupled. The rest keep a null name. The returned list holds the same
		/// wrappers the recursion changed.
		/// </summary>
		private IEnumerable<FieldsCategoryDecoupling> DeCouplingCategories(IEnumerable<FieldsCategory> categories)
		{
            var list = categories
                .Select(n => new FieldsCategoryDecoupling { Category = n, DecouplingDisplayName = null }).ToList();

            var withNavItems = list
				.Where(n => n.Category.NavigationPathItems.Any())
				.GroupBy(n => n.Category.NavigationPathItems.Last().TargetEntityName)
				.Where(n => n.Count() > 1);

            var masterEntityDisplayName = provider.GetEntity(dataSource.MasterEntity).DisplayName;

            foreach (var group in withNavItems)
			{
                DeCouplingCategories(group, 0, masterEntityDisplayName);
			}
			return list;
		}

		#region fields
		/// <summary>
		/// Categories are de-duplicated by CategoryID, keeping the first occurrence, before
		/// decoupling. Their disambiguation names then go into each field's owner name rather than
		/// the category, whatever the category's level.
		/// </summary>
		public IEnumerable<Field> GetFields()
		{
			return DeCouplingCategories(GetGroups().SelectMany(n => GetCategoriesPure(n.GroupID)).Distinct(new FieldsCategoryComparer()))
				.SelectMany(GetFields);
		}

		private IEnumerable<Field> GetFields( FieldsCategoryDecoupling category)
		{
			return GetFields(category.Category.CategoryID).Select(n =>
			{
				if (string.IsNullOrEmpty(category.DecouplingDisplayName) == false)
				{
					n.OwnerDisplayName = string.Format(Resources.WEBCODE_ET_04, n.OwnerDisplayName, category.DecouplingDisplayName);
				}
				return n;
			});
		}

		/// <summary>
		/// Compares CategoryID ordinally, ignoring case, and hashes it the same way so Distinct
		/// stays consistent.
		/// </summary>
		private class FieldsCategoryComparer : IEqualityComparer<FieldsCategory>
		{
			public bool Equals(FieldsCategory x, FieldsCategory y)
			{
				if (ReferenceEquals(x, y)) return true;
				if (ReferenceEquals(x, null)) return false;
				if (ReferenceEquals(y, null)) return false;
				if (x.GetType() != y.GetType()) return false;
				return string.Equals(x.CategoryID, y.CategoryID, StringComparison.OrdinalIgnoreCase);
			}

			public int GetHashCode(FieldsCategory obj)
			{
				return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.CategoryID);
			}
		}

		/// <summary>
		/// Iterator, so the argument and format exceptions are only raised when enumeration starts.
		/// Example: "Orion.Nodes|Status|Path" reads as entity "Orion.Nodes", category "Status" and
		/// link path "Path". A bare entity name selects properties with no category.
		/// </summary>
		public IEnumerable<Field> GetFields(string categoryId)
		{
			if (string.IsNullOrEmpty(categoryId)) throw new ArgumentNullException("categoryId");
			var split = categoryId.Split('|');
			var entityName = split[0];
			string categoryName = null;
			string entityLinkPath = null;
			if (split.Length > 1)
			{
				categoryName = string.IsNullOrEmpty( split[1])== false ? split[1] : null;
			}
			if (split.Length > 2)
			{
				entityLinkPath = split[2];
			}
			// An ID with more than three parts is rejected.
			if (split.Length > 3)
			{
				throw new ArgumentException("Invalid format " + categoryId, "categoryId");
			}

			
			var entity = provider.GetEntityLink(dataSource.MasterEntity, entityName, entityLinkPath);
			var properties = entity.Entity.Properties.Where(n => IsVisible(n) && n.ReportingCategory == categoryName);
			foreach (var swisProperty in properties)
			{
				
					yield return CreateField(entity, swisProperty);
			}
			
		}
		/// <summary>
		/// Relies on FieldRef's conversion from string. The exception message is built only when
		/// requested.
		/// </summary>
		public Field GetField(string fieldRefID)
		{
			if (string.IsNullOrEmpty(fieldRefID)) throw new ArgumentNullException("fieldRefID");
			FieldRef refId = fieldRefID;
			Field field;
			if (!TryGetField(refId, out field))
			{
				throw new FieldNotFoundException(()=>string.Format(Resources.WEBCODE_RB0_5, refId.PropertyName, refId.EntityName), refId.PropertyName);
			}
		
			return field;
		}

		/// <summary>
		/// Field stays null when either the entity link along the reference's navigation path or
		/// the property cannot be resolved.
		/// </summary>
		public bool TryGetField(FieldRef fieldRef, out Field field)
		{
			if (fieldRef == null) throw new ArgumentNullException("fieldRef");
			field = null;
			SwisEntityLink entityLink;
			SwisProperty property;
			if (provider.TryGetEntityLink(dataSource.MasterEntity, fieldRef.EntityName, fieldRef.NavigationPath, out entityLink))
			{
				if (entityLink.Entity.TryGetProperty(fieldRef.PropertyName, out property))
				{
					field = CreateField(entityLink, property);
				}
			}
			return field != null;
		}

		/// <summary>
		/// RefID carries the navigation path only for links below level 0 when addNavigationPath is
		/// true. Name is prefixed with the path, so path "Node" and property "Caption" give
		/// "Node.Caption".
		/// </summary>
		public Field CreateField(SwisEntityLink entity, SwisProperty property, bool addNavigationPath = true )
		{
			var result = new Field
			{
				DisplayName = property.DisplayName,
				OwnerDisplayName = entity.Entity.DisplayName,
				RefID = (entity.Level > 0 && addNavigationPath) ? new FieldRef(property.EntityName, property.Name, entity.NavigationPath) : new FieldRef( property.EntityName, property.Name),
				Name = entity.NavigationPath == null ? property.Name : string.Join(".", new[] {entity.NavigationPath, property.Name}),
				DataTypeInfo = property.DataDeclaration,
				NavigationPath = entity.NavigationPath,
				NavigationPathItems = GetLinks(entity.NavigationPathItems)
			};
			return result;
		}

		/// <summary>
		/// Matches the time property by exact, case-sensitive name and fails when the entity has
		/// none.
		/// </summary>
		public bool TryGetTimeField(FieldRef fieldRefId, out Field field)
		{
			if (fieldRefId == null) throw new ArgumentNullException("fieldRefId");
			SwisEntityLink entity;
			if (provider.TryGetEntityLink(dataSource.MasterEntity, fieldRefId.EntityName, out entity))
			{
				// the configured navigation is ignored for the time field
				var property = entity.Entity.Properties.FirstOrDefault(n => n.Name == TimeAxisFieldName);
				if (property != null)
				{
					field = CreateField(entity, property);
					return true;
				}
				
			}	
			field = null;
			return false;
		}

		/// <summary>
		/// Uses the key properties of the referenced entity, excluding the time field. When it has
		/// none, parent entities are tried in the order the provider returns them, and the first
		/// with any keys wins; otherwise the result is empty.
		/// </summary>
		public IEnumerable<Field> GetDataSeriesFields(FieldRef fieldRefId)
		{
			if (fieldRefId == null) throw new ArgumentNullException("fieldRefId");
			var entityName = fieldRefId.EntityName;
			var entityLink = fieldRefId.NavigationPath;
			{
				var entity = provider.GetEntityLink(dataSource.MasterEntity, entityName, entityLink);
				var keys = entity.Entity.Properties.Where(n => n.IsKey && n.Name != TimeAxisFieldName);
				if (keys.Any())
				{
					return keys.Select(n => CreateField(entity, n));
				}
			}
			foreach (var entity in provider.GetParentEntities(dataSource.MasterEntity, entityName, entityLink))
			{
                var keys = entity.Entity.Properties.Where(n => n.IsKey && n.Name != TimeAxisFieldName);
                if (keys.Any())
                {
                    return keys.Select(n => CreateField(entity, n));
                }         
            }
			return Enumerable.Empty<Field>();
		}

		/// <summary>
		/// Iterator over all links to the entity plus its parents, de-duplicated by entity. Each
		/// entity flagged IsReportingLabel yields a field, and so does each unflagged one that is
		/// both a ManagedEntity and a master entity. The field comes from its "DisplayName"
		/// property, with a RefID that has no navigation path.
		/// </summary>
		public IEnumerable<Field> GetAncestorDisplayNameFields(FieldRef fieldRefId)
		{
			if (fieldRefId.Data == null) throw new ArgumentNullException("fieldRefId");
			var entityName = fieldRefId.EntityName;
			var entityLink = fieldRefId.NavigationPath;

			var names = (provider.GetEntityLinks(dataSource.MasterEntity, entityName).Concat(provider.GetParentEntities(dataSource.MasterEntity, entityName, entityLink))).Distinct(SwisEntityLink.EntityComparer);

			foreach (var entity in names)
			{
                if (entity.Entity.IsReportingLabel.HasValue == false || entity.Entity.IsReportingLabel.Value == false)
				{
					if (entity.Entity.BaseTypes.Contains(SwisEntityBaseType.ManagedEntity) == false ||
						DataSourceMasterEntityProvider.IsMasterEntity(entity.Entity) == false)
					{
						continue;
					}
				}

                yield return CreateField(entity,entity.Entity["DisplayName"],false);

            }

		}
		#endregion

		
        /// <summary>
        /// Only the entity name counts: the reference's navigation path is ignored, and any link
        /// from the source entity is enough.
        /// </summary>
        public bool IsAccessibleFrom(string sourceEntityName, FieldRef fieldRefId)
		{
			var entityName = fieldRefId.EntityName;
			SwisEntityLink entity;
			if (provider.TryGetEntityLink(sourceEntityName, entityName, out entity))
			{
				return true;
			}
			return false;
		}
     
		
	}
}
