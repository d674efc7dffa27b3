/*
 * Describes how an entity is reached through a chain of links. Level is the number of links in the
 * chain. NavigationPath joins the links' names with dots, computing and caching the value on first
 * read unless one was set. EntityComparer treats two links as equal when they point at entities
 * with the same full name, ignoring case, whatever path led there.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Reporting
{
    public class SwisEntityLink
    {
        private string _navPath;

        public SwisEntity Entity { get; set; }

        public string NavigationPath
        {
            get
            {
                // The path is built only when nothing is stored and there is at least one link.
                // For example, links named "Nodes" and "Interfaces" give "Nodes.Interfaces". The
                // cached value is not refreshed if NavigationPathItems changes later.
                if (string.IsNullOrEmpty(_navPath) && Level > 0)
                    _navPath = string.Join(".", NavigationPathItems.Select(n => n.Name));
                
                return _navPath;
            }
            set { _navPath = value; }
        }

        public SwisLink[] NavigationPathItems { get; set; }

        public bool IsChild { get; set; }

        public int Level
        {
            get
            {
                // A null chain counts as level 0.
                if (NavigationPathItems != null)
                    return NavigationPathItems.Length;

                return 0;
            }
        }

        public static IEqualityComparer<SwisEntityLink> EntityComparer
        {
            get { return EntityComparerInstance; }
        }

        private sealed class EntityEqualityComparer : IEqualityComparer<SwisEntityLink>
        {
            public bool Equals(SwisEntityLink x, SwisEntityLink y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                // Instances of different runtime types are never equal, even when both point at
                // the same entity.
                if (x.GetType() != y.GetType()) return false;
                
                return string.Equals(x.Entity.FullName, y.Entity.FullName, StringComparison.OrdinalIgnoreCase);
            }

            public int GetHashCode(SwisEntityLink obj)
            {
                if(obj.Entity == null)
                    return 0;

                // The hash uses the same case-insensitive comparison as Equals, so links that
                // compare equal also hash alike.
                return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Entity.FullName);
            }
        }

        private static readonly IEqualityComparer<SwisEntityLink> EntityComparerInstance = new EntityEqualityComparer();

    }
}
