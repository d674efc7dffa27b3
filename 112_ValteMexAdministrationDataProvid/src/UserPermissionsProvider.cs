/*
 * Reports whether the current Windows user is a local administrator or a domain account.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Utils;
using System.Linq;
using System.Security.Principal;

namespace ValteMex.Administration.DataProviders
{
    public class UserPermissionsProvider : IUserPermissionsProvider
    {
        /// <summary>
        /// Well-known SID of the built-in local Administrators group.
        /// </summary>
        private const string LOCAL_ADMININSTRATORS_GROUP_SID = "S-1-5-32-544";

        public bool IsUserLocalAdmin()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                // Looks for the group SID among the claims of the process's current identity,
                // which is disposed afterwards.
                return new WindowsPrincipal(identity).Claims.Any(x => x.Value == LOCAL_ADMININSTRATORS_GROUP_SID);
            }
        }

        public bool IsUserDomainAccount()
        {
            return UserInfoUtils.IsDomainUser();
        }
    }
}
