using System.Web;

namespace ValteMex.Orion.Core.Common.InformationService
{
    /// <summary>
    /// The user of the current HTTP request; null outside a request or for an anonymous one.
    /// </summary>
    public class SwisUserIdentityHttpContext : ISwisUserIdentity
    {
        public string Username
        {
            get
            {
                var context = HttpContext.Current;
                if (context == null || context.User == null || context.User.Identity == null || !context.User.Identity.IsAuthenticated)
                    return null;
                return context.User.Identity.Name;
            }
        }
    }
}
