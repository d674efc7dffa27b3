/*
 * Reads the local machine's domain membership through Netapi32 and builds a machine account name
 * as domain, backslash, host name and a trailing dollar sign, for example CORP\web01$.
 */
using System;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;

namespace ValteMex.Orion.Core.Common
{
    public static class MachineDomainReader
    {
        private const int ErrorSuccess = 0;

        [DllImport("Netapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int NetGetJoinInformation(string server, out IntPtr domain, out NetJoinStatus status);
        [DllImport("Netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr Buffer);

        public enum NetJoinStatus
        {
            NetSetupUnknownStatus = 0,
            NetSetupUnjoined,
            NetSetupWorkgroupName,
            NetSetupDomainName
        }

        public static string GetFullMachineName()
        {
            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
            string domainName = GetJoinedDomain();
            // When no domain is joined, string.Format renders the null domain as empty, giving a
            // name such as \web01$.
            return string.Format("{0}\\{1}$", domainName, properties.HostName);
        }

        public static string GetJoinedDomain()
        {
            string name = null;
            IntPtr pDomain = IntPtr.Zero;
            try
            {
                NetJoinStatus status;
                // A null server queries the local machine. The name is read only when the call
                // succeeds and reports a domain join, so workgroup or unjoined machines give null.
                int result = NetGetJoinInformation(null, out pDomain, out status);
                if (result == ErrorSuccess && status == NetJoinStatus.NetSetupDomainName)
                {
                    name = Marshal.PtrToStringAuto(pDomain);
                }
            }
            finally
            {
                // The buffer returned by NetGetJoinInformation is freed whenever one was set, even
                // when its name was not read.
                if (pDomain != IntPtr.Zero)
                {
                    NetApiBufferFree(pDomain);
                }
            }

            if (name == null)
            {
                return null;
            }
            return name;
        }
    }
}
