/*
 * Returns the identity name from the current thread's principal and logs it when debug logging is
 * on; nothing is cached, so each call reads it afresh.
 */
using System.Threading;

using ValteMex.Logging;

namespace ValteMex.Orion.LogMgmt.Common
{
    public class IdentityProvider : IIdentityProvider
    {
        private static readonly Log Log = new Log();

        public string GetCurrentUser()
        {
            string retVal = Thread.CurrentPrincipal.Identity.Name;

            if (Log.IsDebugEnabled)
            {
                Log.Debug("Resolved user name " + retVal);
            }

            return retVal;
        }
    }
}
