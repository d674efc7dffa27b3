/*
 * Tests a service's type against three service kinds and matches its name against a list of names.
 */
using System.Linq;
using ValteMex.Administration.Contract.ServiceManager;

namespace ValteMex.Administration.Utils.Extensions
{
    public static class OrionServiceExtensions
    {
        public static bool IsWindowsService(this OrionService service)
            => service.Type == ServiceType.WindowsService;

        public static bool IsDependency(this OrionService service)
            => service.Type == ServiceType.Dependency;

        public static bool IsIISWebSite(this OrionService service)
            => service.Type == ServiceType.IISWebSite;

        /// <summary>
        /// Matches against any of the given names, ignoring case in the invariant culture. A null
        /// array returns false, and an empty array also returns false because Any finds no element.
        /// </summary>
        public static bool HasName(this OrionService service, params string[] servicesToInclude)
        {
            return servicesToInclude != null
                   && servicesToInclude.Any(i => service.ServiceName.EqualsIgnoreCase(i));
        }
    }
}
