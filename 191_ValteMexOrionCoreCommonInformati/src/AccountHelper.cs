using System.Web;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// The tree holds no account/permission model, so the current user's name stands for the
    /// user's permission set: a cache keyed by it is never shared between two users.
    /// </summary>
    public static class AccountHelper
    {
        public static string GetCurrentUserPermissionsHash()
        {
            var context = HttpContext.Current;
            var name = context?.User?.Identity?.Name ?? string.Empty;
            return name.ToLowerInvariant().GetHashCode().ToString("X8");
        }
    }
}
