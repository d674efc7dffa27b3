using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Interfaces;

namespace ValteMex.Orion.Core.Common.InformationService
{
	public class SwisSchemaProvider : ISwisSchemaProvider
	{
		private readonly ISwisSchemaSource schemaSource;

		/// <summary>
		/// DI for navigation path list. Should not be used directly.
		/// </summary>
		private INavigationPathListProvider navPathListProvider;
		/// <summary>
		/// Created on first use, so a subclass override of GetNavigationPathListProvider is read
		/// only when relations are first searched; a null result is asked for again on each access.
		/// </summary>
		private INavigationPathListProvider NavigationPathListProvider => navPathListProvider ?? (navPathListProvider = GetNavigationPathListProvider());

		public SwisSchemaProvider(ISwisSchemaSource source)
		{
			if (source == null) throw new ArgumentNullException(nameof(source));
			schemaSource = source;
		}

		public SwisSchemaProvider(IInformationServiceProxyCreator proxyCreator)
			: this(SwisSchemaSource.Default(proxyCreator)) { }

		public SwisSchemaProvider(Func<SwisSchema> source)
			: this(new DelegateSource(source)) { }

		/// <summary>
		/// Gets the timestamp of the data enumerated by <see cref="GetEntities"/>.
		/// </summary>
		/// <returns></returns>
		public long GetTimeStamp()
		{
			return schemaSource.GetSwisSchema().TimeStamp;
		}

		/// <summary>
		/// Override this to provide navigation path list
		/// </summary>
		/// <returns></returns>
		public virtual INavigationPathListProvider GetNavigationPathListProvider()
		{
			return null;
		}

		/// <summary>
		/// Determines if timeStamp is the same as the current timestamp
		/// </summary>
		/// <returns></returns>
		public bool IsStale(long timeStamp)
		{
			var current = GetTimeStamp();
			return timeStamp != current;
		}

		/// <summary>
		/// Enumerate all entities
		/// </summary>
		/// <returns></returns>
		public IEnumerable<SwisEntity> GetEntities()
		{
			return schemaSource.GetSwisSchema().EnumerateEntities();
		}

		/// <summary>
		/// Gets an entity by its fully-qualified name
		/// </summary>
		/// <param name="entityFullName"></param>
		/// <returns></returns>
		/// <exception cref="KeyNotFoundException"><paramref name="entityFullName"/> not found</exception>
		public SwisEntity GetEntity(string entityFullName)
		{
			SwisEntity entity;
			if (!TryGetEntity(entityFullName, out entity))
				throw new KeyNotFoundException("Unknown entity " + entityFullName);
			return entity;
		}

		/// <summary>
		/// Gets an entity by its fully-qualified name
		/// </summary>
		/// <param name="entityFullName"></param>
		/// <param name="entity"></param>
		/// <returns>true if <paramref name="entityFullName"/> is an entity, else false</returns>
		public bool TryGetEntity(string entityFullName, out SwisEntity entity)
		{
			if (string.IsNullOrEmpty(entityFullName))
				throw new ArgumentNullException("entityFullName");

			return schemaSource.GetSwisSchema().TryGetEntity(entityFullName, out entity);
		}

		/// <summary>
		/// Gets the details about how an entity can be reached from another entity by 
		/// following a sequence of links
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="target"></param>
		/// <param name="navigationPath"></param>
		/// <returns></returns>
		/// <exception cref="KeyNotFoundException"><paramref name="target"/> could not be reached from <paramref name="parent"/></exception>
		public SwisEntityLink GetEntityLink(string parent, string target, string navigationPath)
		{
			SwisEntityLink link;
			if (!TryGetEntityLink(parent, target, navigationPath, out link))
				throw new KeyNotFoundException(target);

			return link;
		}

		/// <summary>
		/// Tries to get the details about how an entity can be reached from another entity by 
		/// following a sequence of links
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="target"></param>
		/// <param name="navigationPath"></param>
		/// <param name="link"></param>
		/// <returns>
		/// true if <paramref name="target"/> can be reached from <paramref name="parent"/>, else false
		/// </returns>
		public bool TryGetEntityLink(string parent, string target, string navigationPath, out SwisEntityLink link)
		{
			var links = GetEntityLinks(parent, target, navigationPath);
			// Returns the first link in search order; links are produced breadth-first, so shorter
			// paths generally come before longer ones.
			link = links.FirstOrDefault();
			return link != null;
		}

		/// <summary>
		/// Gets the details about how an entity can be reached from another entity by 
		/// following a sequence of links
		/// </summary>
		/// <param name="parentEntityFullName"></param>
		/// <param name="entityFullName"></param>
		/// <param name="navigationPath">An optional navigation path to limit what paths can be followed</param>
		/// <param name="breakSearch">Callback method that allows a search to be terminated</param>
		/// <returns></returns>
		public IEnumerable<SwisEntityLink> GetEntityLinks(string parentEntityFullName,
			string entityFullName, string navigationPath = null, Func<SwisEntityLink, BreakSearchResult> breakSearch = null)
		{
			if (string.IsNullOrEmpty(parentEntityFullName))
				throw new ArgumentNullException("parentEntityFullName");

			if (string.IsNullOrEmpty(entityFullName))
				throw new ArgumentNullException("entityFullName");

			// Wraps the search in a cache scope; enumeration is lazy, so the scope only opens when
			// the caller starts iterating and closes when iteration ends or the enumerator is
			// disposed.
			using (new SwisSchemaScope())
			{
				var parentEntity = GetEntity(parentEntityFullName);

				// empty path
				if (parentEntity.BaseTypesAll.Contains(entityFullName, StringComparer.OrdinalIgnoreCase))
				{
					var item = new SwisEntityLink
					{
						Entity = parentEntity,
						NavigationPathItems = new SwisLink[] {}
					};
					if (breakSearch != null)
					{
						// A Break result suppresses the zero-length link and ends the whole
						// enumeration; a Skip result suppresses only the zero-length link.
						switch (breakSearch(item))
						{
							case BreakSearchResult.Break:
								yield break;
							case BreakSearchResult.SkipThisAndContinue:
								break;
							case BreakSearchResult.Continue:
							case BreakSearchResult.TakeThisAndBreak:
								yield return item;
								break;
						}
					}
					else
						yield return item;
				}

				var filtered = GetRelations(parentEntityFullName, navigationPath, breakSearch)
					.Where(n => n.Entity.BaseTypesAll.Contains(entityFullName, StringComparer.OrdinalIgnoreCase));
				if (!string.IsNullOrEmpty(navigationPath))
				{
					// With a navigation path, only links whose full dotted path equals it,
					// ignoring case, are returned, not links that merely pass through it.
					var pathFiltered = filtered.Where(n => navigationPath.Equals(n.NavigationPath, StringComparison.OrdinalIgnoreCase));
					foreach (var returnValue in pathFiltered)
						yield return returnValue;
				}
				else
				{
					foreach (var returnValue in filtered)
						yield return returnValue;
				}
			}
		}

		/// <summary>
		/// Gets a direct link from an entity and a navigation name
		/// </summary>
		/// <param name="entityFullName"></param>
		/// <param name="navigationPropertyName">Any link name, relation type, or navigation name</param>
		/// <param name="link"></param>
		/// <returns></returns>
		public bool TryGetLink(string entityFullName, string navigationPropertyName, out SwisLink link)
		{
			link = null;
			if (string.IsNullOrEmpty(entityFullName))
				throw new ArgumentNullException("entityFullName");

			if (string.IsNullOrEmpty(navigationPropertyName))
				throw new ArgumentNullException("navigationPropertyName");

			var schema = schemaSource.GetSwisSchema();
			List<SwisRelation> relations;
			if (!schema.TryGetRelations(entityFullName, out relations))
				return false;
			var link1 = relations.FirstOrDefault(
				x => navigationPropertyName.Equals(x.PropertyName, StringComparison.OrdinalIgnoreCase));
			if (link1 == null)
				return false;

			SwisEntity source;
			SwisEntity target;
			if (!schema.TryGetEntity(entityFullName, out source) || !schema.TryGetEntity(link1.TargetType, out target))
				return false;

			link = new SwisLink
			{
				RelationType = link1.BaseType,
				Name = link1.PropertyName,
				SourceEntityName = source.FullName,
				TargetEntityName = link1.TargetType,
				LinkName = link1.Name,
				DisplayName = !string.IsNullOrEmpty(link1.DisplayName) ? link1.DisplayName : target.DisplayName,
				IsChild = link1.IsDownToChild,
				SourceCardinality = link1.SourceCardinality,
				TargetCardinality = link1.TargetCardinality,
				SourceKeyNames = link1.SourceKeyNames,
				TargetKeyNames = link1.TargetKeyNames,
				Metadata = link1.GetMetadata()
			};
			return true;
		}

		// it is expected that methods defining a final direction to the data return SwisEntityLink.NavigationPathItems with SwisCardinalityType.Single
		// for intermediate directions SwisCardinalityType.Many should be set then
		protected virtual BreakSearchResult BreakSearch(SwisEntityLink link)
		{
			if (link == null) throw new ArgumentNullException(nameof(link));

			// assumption is that when collection is a last step of the path,
			// the cardinality must be Single for all NavigationPathItems
			var linkHasManyCardinality = link.NavigationPathItems.Any(
				n => n.TargetCardinality.Max != SwisCardinalityType.Single);

			return linkHasManyCardinality
				? BreakSearchResult.Break
				: BreakSearchResult.Continue;
		}

		// Navigation path format:
		// 			Navigation            Substring to process   		 Entity returned
		// "ParentEntity"       	=> ""                          	 ParentEntity
		// "Link"               	=> "Link"                      	 Entity on the other side of the link
		// "Link1.Link2"        	=> "Link1" then "Link2"        	 Entity on the other side of the link2
		// "Link1.Link2.Link3"  	=> "Link1" then "Link2" then "Link3"	 Entity on the other side of the link3
		private string[] GetNavigationPathsAsArray(string navigationPath)
		{
			string[] navPathsAsArray = null;
			if (!string.IsNullOrEmpty(navigationPath))
				navPathsAsArray = navigationPath.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);

			return navPathsAsArray;
		}

		private string CreateKeyForNavigationPathLists(RelationsSearchItem entityCurrent)
		{
			return entityCurrent.NavigationPathItems == null || !entityCurrent.NavigationPathItems.Any()
				? entityCurrent.Entity.FullName
				: entityCurrent.NavigationPathItems.Last().Name + "@" + entityCurrent.Entity.FullName;
		}

		/// <summary>
		/// Get White Lists data and process their paths
		/// The method is used when need to WhiteList objects in the SwisSchemaProvider
		/// </summary>
		/// <param name="parentEntity"></param>
		/// <param name="entityCurrent"></param>
		/// <param name="alreadyProvidedPaths"></param>
		/// <returns></returns>
		private IEnumerable<SwisEntityLink> GetWhiteListPaths(string parentEntity, RelationsSearchItem entityCurrent, ISet<string> alreadyProvidedPaths)
		{
			var entityKey = CreateKeyForNavigationPathLists(entityCurrent);

			// Reads the backing field, not the property; this is only reached when pathListExists
			// was true, which already forced the lazy load.
			var pathList = navPathListProvider.GetWhiteList(entityKey);

			foreach (var path in pathList)
			{
				// Single-step entries are not expanded here; only entries with more than one step
				// start a nested search along their first step.
				if (path.NavigationPath.Count > 1)
				{
					var fullPath = entityCurrent.NavigationPath == null
						? path.GetNavigationPath(0)
						: entityCurrent.NavigationPath + "." + path.GetNavigationPath(0);

					// The nested search runs in white-list context with no callback and shares
					// alreadyProvidedPaths, so anything it yields is deduplicated against the
					// outer search.
					var nextPath = GetRelations(parentEntity, fullPath, null, true, alreadyProvidedPaths);

					foreach (var itemPath in nextPath)
					{
						yield return itemPath;
					}
				}
			}
		}

		/// <summary>
		/// Get relation between entities in SWIS
		/// </summary>
		/// <param name="parentEntityFullName"></param>
		/// <param name="navigationPath"></param>
		/// <param name="breakSearch"></param>
		/// <returns></returns>
		public IEnumerable<SwisEntityLink> GetRelations(string parentEntityFullName, string navigationPath = null, Func<SwisEntityLink, BreakSearchResult> breakSearch=null)
		{
			return GetRelations(parentEntityFullName, navigationPath, breakSearch, false, new HashSet<string>());
		}

		private IEnumerable<SwisEntityLink> GetRelations(string parentEntityFullName,
			string navigationPath,
			Func<SwisEntityLink, BreakSearchResult> breakSearch, bool inWhiteListContext, ISet<string> alreadyProvidedPaths)
		{
			if (string.IsNullOrEmpty(parentEntityFullName)) throw new ArgumentNullException("parentEntityFullName");

			var navPaths = GetNavigationPathsAsArray(navigationPath);
			var pathIsReady = false;
			var pathListExists = NavigationPathListProvider != null && !NavigationPathListProvider.AreListsEmpty();

			var entitiesToProcess = new Queue<RelationsSearchItem>();
			var item = new RelationsSearchItem
			{
				Entity = GetEntity(parentEntityFullName),
				NavigationPathItems = new List<SwisLink>()// non-null since we are always passing a filled in List
			};
			entitiesToProcess.Enqueue(item);
			var schema = schemaSource.GetSwisSchema();

			while (entitiesToProcess.Any())
			{
				// In white-list context the search stops once one link has matched the full path,
				// so a nested search yields at most its first path match plus links found before
				// it.
				if (inWhiteListContext & pathIsReady)
					break;

				var entityCurrent = entitiesToProcess.Dequeue();

				if (pathListExists && !inWhiteListContext)
				{
					var whiteListPath = GetWhiteListPaths(parentEntityFullName, entityCurrent, alreadyProvidedPaths);
					foreach (var path in whiteListPath)
					{
						// Links are keyed by GetLinkHash; a white-listed path already returned by
						// an earlier step is neither yielded nor queued again.
						if (alreadyProvidedPaths.Add(path.GetLinkHash()))
						{
							// Only white-list hits marked ContinueWithThis are explored further;
							// the rest are returned as leaves.
							if (path.NavPathListInfo.ContinueWithThis)
							{
								var whiteListItem = new RelationsSearchItem
								{
									Entity = path.Entity,
									NavigationPathItems = new List<SwisLink>(path.NavigationPathItems)
								};
								entitiesToProcess.Enqueue(whiteListItem);
							}

							yield return path;
						}
					}
				}

				// get the entity BaseTypes
				// since relations are returned by Orion Core in a flat form without 
				// breaking them down to base entity types
				foreach (var bt in entityCurrent.Entity.BaseTypesAll)
				{
					List<SwisRelation> relations;
					// kind of enumerating relations
					if (!schema.TryGetRelations(bt, out relations))
						continue;

					// get all the possible relations from current entity type
					foreach (var relation in relations)
					{
						// ignore infinite recursion
						if (entityCurrent.NavigationPathItems.Any(i => string.Equals(i.LinkName, relation.Name, StringComparison.Ordinal)))
							continue;

						RelationsSearchItem targetItem;
						SwisEntityLink link;

						// structure to return in IEnumerable
						if (!CreateLinkStructures(schema, entityCurrent, relation, out targetItem, out link))
							continue;

						// ignore the reverse direction, which seems to lead to overall looping
						if (entityCurrent.NavigationPathItems.Any(i => string.Equals(i.SourceEntityName, relation.TargetType, StringComparison.Ordinal)))
							continue;

						SwisEntityLink finalOutputLink;
						// With a navigation path, only relations matching the next dotted segment
						// survive; without one, every relation goes on with finalOutputLink left
						// null.
						if (!TryToFitEntityWithNavigationPath(navPaths, entityCurrent, relation,
															  link, targetItem, entitiesToProcess, inWhiteListContext, ref pathIsReady,
															  out finalOutputLink))
							continue;

						// A path-matched link is queued and returned here, ahead of the
						// black-list, BreakSearch and callback checks below.
						if (finalOutputLink != null && alreadyProvidedPaths.Add(finalOutputLink.GetLinkHash()))
						{
							entitiesToProcess.Enqueue(targetItem);
							yield return finalOutputLink;
						}

						// A return to the parent type is allowed only as the first step or when
						// the white list marked the link.
						if (!link.NavPathListInfo.IsInWhiteList)
						{
							// Non-short-circuit & evaluates Level even when the types differ; both
							// sides are side-effect free.
							if (string.Equals(relation.TargetType, parentEntityFullName, StringComparison.OrdinalIgnoreCase) &
								 targetItem.Level > 1)
								continue;
						}

						var flagSkipThisAndContinue = false;
						var flagTakeThisAndBreak = false;

						// Black-list entries match as case-insensitive substrings of the extended
						// path, so "Nodes" also blocks any path that contains it.
						if (pathListExists)
							if (IsInBlackList(link, navPathListProvider))
								continue;

						// White-listed links skip the built-in cardinality check, so they may pass
						// through collection steps.
						var searchResult = !link.NavPathListInfo.IsInWhiteList ? BreakSearch(link) : BreakSearchResult.Continue;
						// Simple checking function
						if (searchResult == BreakSearchResult.Break)
							continue;

						if (searchResult == BreakSearchResult.SkipThisAndContinue)
							flagSkipThisAndContinue = true;

						if (searchResult == BreakSearchResult.TakeThisAndBreak)
							flagTakeThisAndBreak = true;

						// The caller's callback is applied after BreakSearch; Break from either
						// one drops the link, and the Skip and TakeThisAndBreak flags from both
						// are combined.
						if (breakSearch != null)
						{
							var result = breakSearch(link);
							if (result == BreakSearchResult.Break)
								continue;

							if (result == BreakSearchResult.SkipThisAndContinue)
								flagSkipThisAndContinue = true;

							if (result == BreakSearchResult.TakeThisAndBreak)
								flagTakeThisAndBreak = true;
						}

						// If one check says skip and the other says take-and-stop, the link is
						// neither queued nor returned.
						if (flagSkipThisAndContinue & flagTakeThisAndBreak)
							continue;

						// we need to add item to the queue only
						if (!flagTakeThisAndBreak)
							entitiesToProcess.Enqueue(targetItem);

						if (flagSkipThisAndContinue)
							continue;

						// Inside a nested white-list search, links are returned without
						// deduplication; the outer loop deduplicates them at its Add call.
						if (inWhiteListContext)
						{
							if (!flagTakeThisAndBreak)
								link.NavPathListInfo.ContinueWithThis = true;

							yield return link;
						}
						else
						{
							if (alreadyProvidedPaths.Add(link.GetLinkHash()))
								yield return link;
						}
					}
				}
			}
		}

		private bool TryToFitEntityWithNavigationPath(string[] navPaths, RelationsSearchItem entityCurrent, SwisRelation relation, SwisEntityLink link,
													  RelationsSearchItem targetItem, Queue<RelationsSearchItem> entitiesToProcess,
													  bool inWhiteListContext, ref bool pathIsReady, out SwisEntityLink outputLink)
		{
			outputLink = null;

			if (navPaths == null) return true;

			bool matchWithLastPart;
			bool isValidPath;
			bool isOutOfPath;
			ApplyNavPathLimitation(navPaths, entityCurrent, relation, out isValidPath, out isOutOfPath,
								   out matchWithLastPart);

			// In white-list context, a valid intermediate step is queued here and not returned,
			// and a path that is still unfinished but not matching is dropped.
			if (inWhiteListContext)
			{
				if (isValidPath & matchWithLastPart)
				{
					link.NavPathListInfo.IsInWhiteList = true;
					pathIsReady = true;
					return true;
				}
				
				if (isValidPath)
				{
					entitiesToProcess.Enqueue(targetItem);
					return false;
				}

				if (!isOutOfPath)
					return false;
			}
			else
			{
				if (isValidPath)
				{
					outputLink = link;
					return true;
				}
				return false;
			}
			// Reached only in white-list context when the walk has gone past the path length; such
			// links continue to the later checks.
			return true;
		}

		private bool IsInBlackList(SwisEntityLink link, INavigationPathListProvider navPathListProvider)
		{
			var currentLink = link.NavigationPathItems.GetExtendedNavigationPath();

			foreach (var blLink in navPathListProvider.GetBlackList().Values)
			{
				if (blLink.Any(item => currentLink.IndexOf(item.Path, StringComparison.OrdinalIgnoreCase) >= 0))
				{
					return true;
				}
			}

			return false;
		}

		private void ApplyNavPathLimitation(string[] navPaths, RelationsSearchItem entityCurrent,
			SwisRelation relation, out bool isValidPath, out bool isOutOfPath, out bool matchWithLastPart)
		{
			matchWithLastPart = false;
			isValidPath = true;
			// Depth equals the number of segments already consumed; for "A.B" with a one-step
			// path, the next relation is compared with "B".
			isOutOfPath = entityCurrent.NavigationPathItems.Count >= navPaths.Length;

			if (isOutOfPath)
				isValidPath = false;

			if (!isOutOfPath && !navPaths[entityCurrent.NavigationPathItems.Count].Equals(relation.PropertyName, StringComparison.OrdinalIgnoreCase))
			{
				isValidPath = false;
			}

			// we find result step, which will be present in the last returned value
			// we need to add item to the queue as well
			if (entityCurrent.NavigationPathItems.Count + 1 == navPaths.Length & isValidPath)
			{
				matchWithLastPart = true;
			}
		}

		private bool CreateLinkStructures(SwisSchema schema, RelationsSearchItem currentItem, SwisRelation relation, out RelationsSearchItem targetItem, out SwisEntityLink entityLink)
		{
			targetItem = null;
			entityLink = null;

			// find an entity matching the target type 
			SwisEntity targetEntity;
			// A relation whose target type is not in the schema is logged and skipped instead of
			// failing the search.
			if (!schema.TryGetEntity(relation.TargetType, out targetEntity))
			{
				log.DebugFormat("Missing entity from navigation {0} ({1}) -> {2}", currentItem, relation.SourceType, relation.TargetType);
				return false;
			}

			targetItem = new RelationsSearchItem
			{
				Entity = targetEntity,
				NavigationPathItems = new List<SwisLink>(currentItem.NavigationPathItems) // non-null load with existing content
			};
			targetItem.NavigationPathItems.Add(new SwisLink  // non-null fully defined SwisLink
			{
				RelationType = relation.BaseType,
				Name = relation.PropertyName,
				SourceEntityName = currentItem.Entity.FullName,
				TargetEntityName = relation.TargetType,
				LinkName = relation.Name,
				DisplayName = !string.IsNullOrEmpty(relation.DisplayName) ? relation.DisplayName : targetEntity.DisplayName,
				IsChild = relation.IsDownToChild,
				SourceCardinality = relation.SourceCardinality,
				TargetCardinality = relation.TargetCardinality,
				SourceKeyNames = relation.SourceKeyNames,
				TargetKeyNames = relation.TargetKeyNames,
				Metadata = relation.GetMetadata()
			});

			entityLink = new SwisEntityLink()
			{
				Entity = targetItem.Entity,
				NavigationPath = targetItem.NavigationPath,
				IsChild = relation.IsDownToChild,
				NavigationPathItems = targetItem.NavigationPathItems.ToArray()
			};
			return true;
		}

		private static readonly Log log = new Log();

		private class RelationsSearchItem
		{
			public SwisEntity Entity { get; set; }
			public List<SwisLink> NavigationPathItems { get; set; }
			public int Level => NavigationPathItems.Count;
			/// <summary>
			/// Null, not an empty string, for the starting item; GetWhiteListPaths relies on this
			/// to avoid a leading dot.
			/// </summary>
			public string NavigationPath => (Level > 0) ? string.Join(".", NavigationPathItems.Select(n => n.Name)) : null;
		}
		[DebuggerDisplay("{SchemaSource}")]
		private sealed class DelegateSource : ISwisSchemaSource
		{
			private readonly Func<SwisSchema> SchemaSource;

			public DelegateSource(Func<SwisSchema> schemaSource)
			{
				if (schemaSource == null) throw new ArgumentNullException(nameof(schemaSource));

				SchemaSource = schemaSource;
			}

			public SwisSchema GetSwisSchema()
			{
				return SchemaSource();
			}
		}
	}
}
