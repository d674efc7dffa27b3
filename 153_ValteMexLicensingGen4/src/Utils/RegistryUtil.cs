/*
 * Builds HKEY_LOCAL_MACHINE subkey paths for a few fixed registry regions and opens them. It
 * creates keys that are missing when a writable key is asked for, and tries to give authenticated
 * users full control over new ones. A path is the base prefix set at construction, then a region
 * prefix that inserts Wow6432Node in 64-bit processes, then a region suffix. GetKey joins these
 * and calls SetRegistryRights. That method depends on Utility.IsAnAdministrator and retries with a
 * narrower security section when the full write lacks privilege.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Utils
{
    public class RegistryUtil
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Each value maps to one case in GetPrefix and one in GetSuffix. A value missing from
        /// those switches gets null from both methods.
        /// </summary>
        public enum Region
        {
            Ancilliary,
            Sw2002,
            Settings
        }

        internal string BasePrefix { get; private set; }

        /// <summary>
        /// Normalizes the prefix to end in a backslash. Null becomes SOFTWARE\ and "SOFTWARE" also
        /// becomes SOFTWARE\. An empty string becomes a lone backslash and is rejected with
        /// ArgumentException.
        /// </summary>
        private RegistryUtil(string prefix)
        {
            BasePrefix = prefix ?? @"SOFTWARE\";

            if (!BasePrefix.EndsWith(@"\"))
            {
                BasePrefix += @"\";
            }

            if (BasePrefix == @"\")
            {
                throw new ArgumentException("prefix");
            }
        }

        public static RegistryUtil GetInstance(string prefix = null)
        {
            return new RegistryUtil(prefix);
        }

        /// <summary>
        /// A 64-bit process (IntPtr.Size 8) reaches the 32-bit view through Wow6432Node. With the
        /// default base, Settings gives SOFTWARE\Wow6432Node\ and Ancilliary gives
        /// SOFTWARE\Classes\Wow6432Node\CLSID\.
        /// </summary>
        public string GetPrefix(Region region)
        {
            switch (region)
            {
                case Region.Ancilliary:
                    return BasePrefix + @"Classes\" + (IntPtr.Size == 8 ? @"Wow6432Node\" : string.Empty) + @"CLSID\";

                case Region.Sw2002:
                case Region.Settings:
                    return BasePrefix + (IntPtr.Size == 8 ? @"Wow6432Node\" : string.Empty);

                default:
                    return null;
            }
        }

        public string GetSuffix(Region region)
        {
            switch (region)
            {
                case Region.Sw2002:
                    return @"ValteMex.Net\ValteMex 2002";
                case Region.Settings:
                    return @"ValteMex\Licensing";
                case Region.Ancilliary:
                    return @"{15119A76-31E3-4C58-AD65-5BCCF704B5C5}";
                default:
                    return null;
            }
        }

        /// <summary>
        /// A read-only request returns null for a missing key. A writable request creates the key
        /// and then tries to widen its permissions. If creation throws one of the caught
        /// exceptions, the log entry is the only trace and null is returned. A failure to set
        /// permissions still returns the created key, because the public SetRegistryRights catches
        /// its own errors.
        /// </summary>
        public RegistryKey GetKey(Region region, bool writable = false)
        {
            var subKey = GetPrefix(region) + GetSuffix(region);
            var key = Registry.LocalMachine.OpenSubKey(subKey, writable);

            if (key == null && writable)
            {
                try
                {
                    key = Registry.LocalMachine.CreateSubKey(subKey);
                    SetRegistryRights(key);
                }
                catch (System.Security.SecurityException ex)
                {
                    _log.Error("Exception was thrown while attempting to set registry key permissions", ex);
                }
                catch (InvalidOperationException ex)
                {
                    const string message = "An InvalidOperationException was thrown while attempting to set key permissions. " +
                                        "This is most likely due to the ACLs not being in canonical order. This can happen when a machine is cloned " +
                                        "without running the sysprep utility.";
                    _log.Error(message, ex);
                }
            }

            return key;
        }

        /// <summary>
        /// Only explicit rules are copied (includeExplicit true, includeInherited false). The added
        /// rule is inherited by subkeys and values, and the rebuilt set is written back to the key.
        /// </summary>
        private static void SetRegistryRights(RegistryKey swKey, AccessControlSections section)
        {
            // There is a bug in the .Net registry code where the data for the ACLs stored in the registry
            // contains a bool determining if the ACL is inherited. The auto conversion code can't handle this
            // being true and sets the bool to false causing the conversion to a canonical format to fail.
            // So we have to manually copy the permissions to a new object so we can set them.
            var rules = swKey.GetAccessControl(section).GetAccessRules(true, false, typeof(SecurityIdentifier));

            var rs = new RegistrySecurity();

            foreach (AuthorizationRule rule1 in rules)
            {
                rs.AddAccessRule((RegistryAccessRule) rule1);
            }

            var rule = new RegistryAccessRule(
                new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null),
                RegistryRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.None,
                AccessControlType.Allow);

            rs.AddAccessRule(rule);

            swKey.SetAccessControl(rs);
        }

        /// <summary>
        /// Returns true only when the full-section write succeeds. Non-administrators get false
        /// with no attempt made. A missing privilege falls through to the second try below, and the
        /// other caught failures return false at once.
        /// </summary>
        public bool SetRegistryRights(RegistryKey swKey)
        {
            if (!Utility.IsAnAdministrator())
            {
                return false;
            }

            try
            {
                SetRegistryRights(swKey, AccessControlSections.All);
                return true;
            }
            catch (PrivilegeNotHeldException ex)
            {
                _log.Info("Caught expected PrivilegeNotHeldException:", ex);
            }
            catch (PlatformNotSupportedException ex)
            {
                // Registry key access rules are not available on this platform (Mono).
                _log.Info("Registry key permissions are not supported on this platform.", ex);
                return false;
            }
            catch (System.Security.SecurityException ex)
            {
                _log.Error("Exception was thrown while attempting to set registry key permissions.", ex);
                return false;
            }
            catch (InvalidOperationException ex)
            {
                const string message = "An InvalidOperationException was thrown while attempting to set key permissions. " +
                                       "This is most likely due to the ACLs not being in canonical order. This can happen when a machine is cloned " +
                                       "without running the sysprep utility.";
                _log.Error(message, ex);
                return false;
            }

            // Retries with only the access-rule section. This path returns false whether or not
            // the retry succeeds.
            try
            {
                _log.Info("Attempting to set privs with reduced control sections.");
                SetRegistryRights(swKey, AccessControlSections.Access);
            }
            catch (Exception ex)
            {
                _log.Error("Failed to set privs with reduced control sections.", ex);
            }

            return false;
        }
    }
}
