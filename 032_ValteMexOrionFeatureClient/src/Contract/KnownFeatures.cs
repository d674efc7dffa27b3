namespace ValteMex.Orion.Feature.Client.Contract
{
    /// <summary>
    /// Feature names are matched as exact strings, so changing a value breaks matching against
    /// stored or remote feature sets.
    /// </summary>
    public static class KnownFeatures
    {
        /// <summary>
        /// AIOps and AlertStack features.
        /// </summary>
        public static class AIIM
        {
            /// <summary>
            /// AIOps enabled Orion.
            /// </summary>
            public const string AIOps = "AIOps";

            /// <summary>
            /// AlertStack enabled Orion.
            /// </summary>
            public const string AlertStack = "AlertStack";
        }

        /// <summary>
        /// Cloud connected features.
        /// </summary>
        public static class CloudConnected
        {
            /// <summary>
            /// Cloud connected enabled Orion.
            /// </summary>
            public const string CCI = "CCI";

            /// <summary>
            /// Cloud connected enabled (passed through discovery wizard) Orion.
            /// </summary>
            public const string Enabled = CCI + ".Enabled";

            /// <summary>
            /// Configurable settings by user if running Orion is Cloud Connected.
            /// </summary>
            public static class Setting
            {
                /// <summary>
                /// Dynamically get the Orion hosts.
                /// </summary>
                public const string Hosts = CCI + "." + nameof(Setting) + "." + nameof(Hosts);
            }
        }

        /// <summary>
        /// Core/platform features.
        /// </summary>
        public static class Core
        {
            /// <summary>
            /// AppStack
            /// </summary>
            public const string AppStack = nameof(AppStack);

            /// <summary>
            /// Physical machines
            /// </summary>
            public const string PM = "PM";

            /// <summary>
            /// Power control unit
            /// </summary>
            public const string PowerControlUnit = nameof(PowerControlUnit);

            /// <summary>
            /// SSH
            /// </summary>
            public const string SSH = nameof(SSH);

            /// <summary>
            /// Orion Location Manager (OLM)
            /// </summary>
            public const string OLM = nameof(OLM);

            /// <summary>
            /// Maps & Visualization
            /// </summary>
            public const string Maps = nameof(Maps);

            /// <summary>
            /// Explicit Syslog Ingestion (ESI)
            /// </summary>
            public const string ESI = nameof(ESI);

            /// <summary>
            /// MIBS Browser
            /// </summary>
            public const string MibsManagement = nameof(MibsManagement);
        }

        /// <summary>
        /// Improved Cloud Discovery Wizard.
        /// </summary>
        public static class ImprovedCloudDiscoveryWizard
        {
            /// <summary>
            /// Improved Cloud Discovery Wizard
            /// </summary>
            public const string ICDW = nameof(ICDW);
        }

        /// <summary>
        /// Log Analyzer features.
        /// </summary>
        public static class LM
        {
            /// <summary>
            /// Support for Linux Log Files.
            /// </summary>
            public const string LinuxLogFiles = nameof(LM) + "." + nameof(LinuxLogFiles);
        }

        /// <summary>
        /// License context featurea.
        /// </summary>
        public static class LicenseContext
        {
            /// <summary>
            /// Feature for Full License Contex
            /// </summary>
            public const string Full = "LicenseContext.Full";

            /// <summary>
            /// Feature for Free Poller License Contex
            /// </summary>
            public const string FreePoller = "LicenseContext.FreePoller";
        }

        /// <summary>
        /// Network Performance Monitor features.
        /// </summary>
        public static class NPM
        {
            /// <summary>
            /// Dotted prefix groups this under NPM, unlike the plain names used in Other.
            /// </summary>
            public const string NetPath = "NPM.NetPath";
        }

        /// <summary>
        /// Unlike the rest of Other, this plain name stands in its own group.
        /// </summary>
        public static class NetflowTrafficAnalyzer
        {
            /// <summary>
            /// NetFlow Traffic Analyzer.
            /// </summary>
            public const string NTA = nameof(NTA);
        }

        /// <summary>
        /// Observability tier features.
        /// </summary>
        public static class Observability
        {
            /// <summary>
            /// Resolves to "Observability.Advanced"; the line below gives
            /// "Observability.Essentials".
            /// </summary>
            public const string Advanced = nameof(Observability) + "." + nameof(Advanced);
            public const string Essentials = nameof(Observability) + "." + nameof(Essentials);
        }

        /// <summary>
        /// Other features.
        /// </summary>
        public static class Other
        {
            /// <summary>
            /// Any enabled features match the criteria.
            /// </summary>
            public const string Any = "Any";

            /// <summary>
            /// No features are enabled.
            /// </summary>
            public const string None = "None";

            /// <summary>
            /// Always false silent internal flag.
            /// </summary>
            public const string Never = "Never";

            /// <summary>
            /// Asset inventory.
            /// </summary>
            public const string AssetInventory = "AssetInventory";

            /// <summary>
            /// Device studio.
            /// </summary>
            public const string DeviceStudio = "DeviceStudio";

            /// <summary>
            /// Wireless infrastructure monitoring.
            /// </summary>
            public const string Wireless = "Wireless";

            /// <summary>
            /// UCS Integration.
            /// </summary>
            public const string UCS = "UCS";

            // HARDWARE HEALH >>>
            /// <summary>
            /// Command Line Interface Polling.
            /// </summary>
            public const string Cli = "Cli";

            /// <summary>
            /// Polling of cloud resources.
            /// </summary>
            public const string CloudMonitoring = "CloudMonitoring";

            /// <summary>
            /// Wireless client and access point.
            /// </summary>
            public const string CMAN = "CMAN";

            /// <summary>
            /// Deep Packet Inspection.
            /// </summary>
            public const string DPI = "DPI";

            /// <summary>
            /// Status and health of hardware elements of monitored devices.
            /// </summary>
            /// <remarks>
            /// The preferred name is HWH. However, the original name of this feature is dependent on other parts of the application.
            /// For that reason, it's necessary to keep there the original value ('HardwareHealth')
            public const string HardwareHealth = nameof(HardwareHealth);

            /// <summary>
            /// Dell iDRAC monitoring.
            /// </summary>
            public const string HardwareHealthBMC = nameof(HardwareHealthBMC);

            /// <summary>
            /// Individual interface monitoring.
            /// </summary>
            public const string Interfaces = "Interfaces";

            /// <summary>
            /// Interface monitoring via SNMP.
            /// </summary>
            public const string InterfacesSnmp = "InterfacesSnmp";

            /// <summary>
            /// Interface monitoring using WMI.
            /// </summary>
            public const string InterfacesWmi = "InterfacesWmi";

            // CLOUD MONITORING >>
            /// <summary>
            /// Devices ability to run NexusVpc.
            /// </summary>
            public const string NexusVpc = nameof(NexusVpc);

            /// <summary>
            /// Monitoring of VIM objects in the cloud.
            /// </summary>
            public const string VIMCloudMonitoring = "VIMCloudMonitoring";

            // OTHER >>
            /// <summary>
            /// Orion Enterprise Central (formerly ValteMex Enterprise Operations Console).
            /// </summary>
            public const string EOC = nameof(EOC);

            /// <summary>
            /// Quality of Experience.
            /// </summary>
            public const string QBM = "QBM";

            /// <summary>
            /// Entity Topology Service
            /// </summary>
            public const string ETS = "ETS";

            /// <summary>
            /// Orion Storage Resource Monitoring (SRM).
            /// </summary>
            public const string SRM = nameof(SRM);

            /// <summary>
            /// ValteMex SD-WAN Monitoring Integration for VeloCloud.
            /// </summary>
            public const string VeloCloud = nameof(VeloCloud);

            /// <summary>
            /// Web toolset extended connection and security.
            /// </summary>
            public const string Toolset = nameof(Toolset);

            /// <summary>
            /// ValteMex Database Performance Analyzer
            /// </summary>
            public const string DPA = nameof(DPA);
        }

        /// <summary>
        /// Features for Server and Application Monitor.
        /// </summary>
        public static class SAM
        {
            /// <summary>
            /// API poller.
            /// </summary>
            public const string ApiPoller = "ApiPoller";
        }

        /// <summary>
        /// The features for SSH Configuration and Change Monitor.
        /// </summary>
        public static class SCM
        {
            /// <summary>
            /// The support for SCM custom policies
            /// </summary>
            public const string CustomPolicies = "SCM.CustomPolicies";
        }

        /// <summary>
        /// Features provided by Security.
        /// </summary>
        public static class Security
        {
            /// <summary>
            /// Security events in other products.
            /// </summary>
            public const string SecObs = nameof(SecObs);

            /// <summary>
            /// Settings for Security Observability
            /// </summary>
            public const string SecObsSettings = nameof(SecObs) + "Settings";

            /// <summary>
            /// Enablement of Security Observability within the Evaluation mode
            /// </summary>
            public const string SecObsEval = nameof(SecObs) + "Eval";

            /// <summary>
            /// Security Engine.
            /// </summary>
            public const string SEM = nameof(SEM);

            /// <summary>
            /// Active response.
            /// </summary>
            public const string ARM = nameof(ARM);

            /// <summary>
            /// Security Policy Management features.
            /// </summary>
            public const string SPM = nameof(SPM);
        }
        /// <summary>
        /// Features provided by the Virtualization Manager.
        /// </summary>
        public static class VMAN
        {
            /// <summary>
            /// Running VMAN_VIM module.
            /// </summary>
            public const string VIM = "VIM";
        }
    }
}
