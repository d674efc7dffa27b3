/*
 * Names the element-type keys used to look up licensed element limits, grouped into nested classes
 * per module. Each property returns a fixed string and stores nothing.
 */
namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// These strings are keys of RemoteFeatureManager's element-count dictionary, which compares
    /// ordinally ignoring case, so a lookup matches regardless of case, and a key with no row
    /// yields a limit of 0.
    /// </summary>
    public static class WellKnownElementTypes
    {
        public static string Nodes => "Nodes";

        public static string Interfaces => "Interfaces";

        public static string Volumes => "Volumes";

        public static class APM
        {
            public static string Components => "APM.Components";

            public static string Nodes => "APM.Nodes";
        }

        /// <summary>
        /// The values here and in VIM carry no module prefix, so they are matched as bare names,
        /// unlike entries such as APM.Nodes.
        /// </summary>
        public static class STM
        {
            public static string Disks => "Disks";
        }

        public static class VIM
        {
            public static string VirtualMachines => "VMs";

            public static string HostSockets => "HostSockets";

            public static string PoweredOnVM => "PoweredOnVM";
        }

        public static class DPI
        {
            public static string AllTrafficProbe => "AllTrafficProbe";

            public static string LocalTrafficProbe => "LocalTrafficProbe";
        }

        public static class IPAM
        {
            public static string IPAddresses => "IPAM.IPAddresses";
        }

        public static class VNQM
        {
            public static string IPPhones => "VNQM.IPPhones";

            public static string IPSLASites => "VNQM.IPSLASites";

            /// <summary>
            /// Its value starts with IPSLA rather than VNQM, so it is matched as written, not by
            /// the enclosing class name.
            /// </summary>
            public static string IPSLAOperations => "IPSLA.Operations";
        }

        public static class SEUM
        {
            public static string MaxTransactions => "SEUM.MaxTransactions";
        }

        public static class UDT
        {
            public static string Ports => "UDT.Ports";
        }

        public static class NCM
        {
            public static string Nodes => "NCM.Nodes";
        }

        public static class NTA
        {
            public static string Interfaces => "NTA.Interfaces";
        }
    }
}
