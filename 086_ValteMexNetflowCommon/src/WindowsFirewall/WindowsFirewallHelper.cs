/*
 * Reads and changes the Windows Firewall authorized-application list through COM objects created
 * from a CLSID and a ProgID. AuthorizeApplication builds an enabled entry for every IP version and
 * every scope and adds it to the current profile. IsApplicationAuthorized scans that profile for
 * an enabled entry whose path matches without regard to case, and IsFirewallEnabled reads the
 * current profile's enabled flag. Each call creates a new firewall manager object.
 */
using System;

namespace ValteMex.Netflow.Common.WindowsFirewall
{
    public static class WindowsFirewallHelper
    {
        private const string CLSID_FIREWALL_MANAGER = "{304CE942-6E39-40D8-943A-B913C40C9CD4}";
        private const string PROGID_AUTHORIZED_APPLICATION = "HNetCfg.FwAuthorizedApplication";

        public static void AuthorizeApplication(string applicationPath,
                                                string applicationFriendlyName)
        {
            Type tFaType = Type.GetTypeFromProgID(PROGID_AUTHORIZED_APPLICATION);
            // The "as" cast gives null if the COM object lacks the interface, and the first
            // property assignment then throws NullReferenceException.
            var fApp = Activator.CreateInstance(tFaType)
                as Interop.FirewallApi.INetFwAuthorizedApplication;

            fApp.ProcessImageFileName = applicationPath;
            fApp.Name = applicationFriendlyName;
            fApp.Enabled = true;
            fApp.IpVersion = Interop.FirewallApi.NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY;
            fApp.Scope = Interop.FirewallApi.NET_FW_SCOPE_.NET_FW_SCOPE_ALL;

            Interop.FirewallApi.INetFwMgr fwMgr = GetFirewallManager();

            // The entry goes into the current profile only; other firewall profiles are not
            // changed.
            fwMgr.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(fApp);
        }

        public static bool IsApplicationAuthorized(string applicationPath)
        {
            Interop.FirewallApi.INetFwMgr fwMgr = GetFirewallManager();

            // Stops at the first match; a disabled entry with the same path does not count.
            foreach (Interop.FirewallApi.INetFwAuthorizedApplication app in fwMgr.LocalPolicy.CurrentProfile.AuthorizedApplications)
            {
                if (string.Equals(app.ProcessImageFileName, applicationPath,
                                  StringComparison.InvariantCultureIgnoreCase) && app.Enabled)
                {
                    return true;
                }
            }

            return false;
        }

        private static Interop.FirewallApi.INetFwMgr GetFirewallManager()
        {
            var type = Type.GetTypeFromCLSID(new Guid(CLSID_FIREWALL_MANAGER));
            // A fresh manager is created per call, so nothing is cached between calls.
            var fwMgr = Activator.CreateInstance(type)
                as Interop.FirewallApi.INetFwMgr;
            return fwMgr;
        }

        /// <summary>
        /// Query for firewall status
        /// </summary>
        /// <returns></returns>
        public static bool IsFirewallEnabled()
        {
            try
            {
                // A false result can mean either that the firewall is disabled or that its state
                // could not be read.
                return GetFirewallManager().LocalPolicy.CurrentProfile.FirewallEnabled;
            }
            catch (Exception)
            {
                // Since queuery on systems that do not support this will always fail, we ignore it here
                return false;
            }
        }
    }
}
