/*
 * Builds a multi-line text report on the Windows account running the process: its name, whether it
 * counts as a domain account, and its groups one per line. GetUserInfo calls the three probes in
 * that order. The group lookup never throws: on failure it logs the error and yields no groups. A
 * group that can't be translated to an account name is shown as its raw string instead.
 */
namespace ValteMex.Administration.Utils
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Security.Principal;
    using global::System.Text;
    using ValteMex.Administration.Contract.Utils.Extensions;
    using ValteMex.Administration.Utils.Logger;

    public static class UserInfoUtils
    {
        private static readonly ValteMexLogAdapter log = new ValteMexLogAdapter(typeof(string));

        public static string GetUserInfo()
        {
            var sb = new StringBuilder();

            sb.AppendLine("Logged User Information");
            sb.AppendLine("Username: " + GetUserName());
            sb.AppendLine(string.Format("IsDomainUser: {0}", IsDomainUser()));
            sb.AppendLine("User Groups:");
            GetUserGroups().ForEach(g => sb.AppendLine(g));

            return sb.ToString();
        }

        /// <summary>
        /// True only when the domain name differs from the machine name and the account is not
        /// SYSTEM, both compared case-insensitively; a local account reports the machine as its
        /// domain, so machine "PC1" with domain "PC1" gives false.
        /// </summary>
        public static bool IsDomainUser()
        {
            return !string.Equals(
                Environment.MachineName,
                Environment.UserDomainName,
                StringComparison.InvariantCultureIgnoreCase)
                   && !string.Equals("SYSTEM", Environment.UserName, StringComparison.InvariantCultureIgnoreCase);
        }

        private static string GetUserName()
        {
            return WindowsIdentity.GetCurrent().Name;
        }

        private static IEnumerable<string> GetUserGroups()
        {
            WindowsIdentity principal = WindowsIdentity.GetCurrent();

            const string EXCEPTION_TEMPLATE = "GetUserGroups returned an exception, setting default empty value";

            try
            {
                // ToArray runs every translation inside this try, so exceptions that Translate
                // does not catch are caught here and not later during enumeration.
                return principal.Groups != null
                           ? principal.Groups.Select(Translate).ToArray()
                           : Enumerable.Empty<string>();
            }
            catch (Exception e)
            {
                log.Error(EXCEPTION_TEMPLATE, e);
                return Enumerable.Empty<string>();
            }
        }

        private static string Translate(IdentityReference identity)
        {
            try
            {
                return identity.Translate(typeof(NTAccount)).Value;
            }
            catch (IdentityNotMappedException)
            {
                return identity.ToString();
            }
        }
    }
}
