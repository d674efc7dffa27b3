using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Common.InformationService
{
	/// <summary>
	/// An entity reached from another entity through a chain of links.
	/// </summary>
	public class SwisEntityLink
	{
        /// <summary>
        /// A single shared instance is enough because the comparer keeps no state.
        /// </summary>
        private static readonly IEqualityComparer<SwisEntityLink> EntityComparerInstance = new EntityEqualityComparer();

        /// <summary>
        /// Gets the entity comparer.
        /// Default implementation compares SwisEntityLink by SwisEntityLink.Entity.FullName property.
        /// </summary>
        /// <value>
        /// The entity comparer.
        /// </value>
        public static IEqualityComparer<SwisEntityLink> EntityComparer
        {
            // Two links count as equal when their entities' FullName values match ignoring case.
            get { return EntityComparerInstance; }
        }

        /// <summary>
        /// Gets or sets the entity this link is pointing to.
        /// </summary>
        /// <value>
        /// The entity.
        /// </value>
        public SwisEntity Entity { get; set; }

        /// <summary>
        /// Gets or sets the path via which this entity can be reached.
        /// </summary>
        /// <value>
        /// The navigation path in SWQL (i.e. Nodes.InterfaceCollection).
        /// </value>
        public string NavigationPath { get; set; }

        /// <summary>
        /// Gets or sets the navigation path object links.
        /// </summary>
        /// <value>
        /// The navigation path items.
        /// </value>
        public SwisLink[] NavigationPathItems { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this link is child to parent.
		/// </summary>
		/// <value>
        ///   <c>true</c> if this link is child; otherwise, <c>false</c>.
		/// </value>
		public bool IsChild { get; set; }

		/// <summary>
		/// Gets the level of this link.
		/// </summary>
		/// <value>
		/// The level.
		/// </value>
		public int Level
		{
			get
			{
				// The level is the number of hops; for example, two path items give level 2. A
				// null path gives 0.
				if (NavigationPathItems != null) return NavigationPathItems.Length;
				return 0;
			}
		}

        /// <summary>
        /// White-list state of this link while relations are searched.
        /// </summary>
        public NavPathListInfo NavPathListInfo { get; } = new NavPathListInfo();

        /// <summary>
        /// Identifies the link by its target entity and navigation path.
        /// </summary>
        public string GetLinkHash()
        {
            return (Entity == null ? string.Empty : Entity.FullName) + "|" + NavigationPath;
        }

        public override string ToString()
        {
            // Throws NullReferenceException when Entity is null.
            return Entity.FullName;
        }

        private sealed class EntityEqualityComparer : IEqualityComparer<SwisEntityLink>
        {
            public bool Equals(SwisEntityLink x, SwisEntityLink y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (ReferenceEquals(x, null))
                {
                    return false;
                }

                if (ReferenceEquals(y, null))
                {
                    return false;
                }

                // Links of different runtime types never match, even when the entity names are the
                // same.
                if (x.GetType() != y.GetType())
                {
                    return false;
                }

                // Throws when either Entity is null, although GetHashCode tolerates a null Entity.
                return string.Equals(x.Entity.FullName, y.Entity.FullName, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// FullNames that differ only in case get the same hash, in line with Equals.
            /// </summary>
            public int GetHashCode(SwisEntityLink obj)
            {
                if (obj.Entity == null)
                {
                    return 0;
                }
                
                // Throws when Entity is set but its FullName is null.
                return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Entity.FullName);
            }
        }
	}

	/// <summary>
	/// Marks a link found by a white-list search: whether it matched a white-listed path and
	/// whether the search goes on from it.
	/// </summary>
	public class NavPathListInfo
	{
		public bool IsInWhiteList { get; set; }

		public bool ContinueWithThis { get; set; }
	}

	public static class SwisLinkExtensions
	{
		/// <summary>
		/// The path of the links with the source entity of the first one in front, e.g.
		/// "Orion.Nodes.Interfaces.Volumes"; empty for no links.
		/// </summary>
		public static string GetExtendedNavigationPath(this SwisLink[] links)
		{
			if (links == null || links.Length == 0)
				return string.Empty;
			return links[0].SourceEntityName + "." + string.Join(".", Array.ConvertAll(links, l => l.Name));
		}

		/// <summary>
		/// One link for each entity reached (entities compared as EntityComparer does): the one
		/// with the fewest hops, the first found among equals.
		/// </summary>
		public static IEnumerable<SwisEntityLink> GetMostRankedLinks(this IEnumerable<SwisEntityLink> links)
		{
			if (links == null) throw new ArgumentNullException(nameof(links));
			return links.GroupBy(l => l, SwisEntityLink.EntityComparer)
				.Select(g => g.OrderBy(l => l.Level).First())
				.ToList();
		}
	}
}
