/*
 * Holds package ids as string constants, most in upper case and some in mixed case. Because they
 * are const, their values are compiled into each caller, so changing one means rebuilding every
 * assembly that uses it. Some ids share a value or differ only in case, as noted below.
 */
namespace ValteMex.Administration.DataProviders
{
    public static class PackageIds
    {
        public const string OrionPlatform = "ORIONPLATFORM";
        public const string Core = "CORE";
        /// <summary>
        /// Mixed case, unlike most ids here, so an ordinal comparison would not match
        /// "PLATFORMONLY".
        /// </summary>
        public const string PlatformOnly = "PlatformOnly";
        public const string Swis = "SWIS";
        public const string Swa = "SWA";
        public const string Nta = "NTA";
        public const string Npm = "NPM";
        public const string Ncm = "NCM";
        public const string Sam = "SAM";
        public const string Eoc = "EOC";
        public const string Fsm = "FSM";
        public const string Vman = "VMAN";
        public const string ServiceNow = "ServiceNow";
        public const string VmanWithVMwareEvents = "VMANWITHVMWAREEVENTS";
        public const string Vim = "VIM";
        public const string Scm = "SCM";
        public const string Nom = "NOM";
        public const string Nam = "NAM";
        public const string ActiveDiagnostics = "ActiveDiagnostics";
        public const string Falcon = "FALCON";
        /// <summary>
        /// Same value as Swa, so the two are interchangeable, and both cannot label cases in one
        /// switch.
        /// </summary>
        public const string AdministrationService = "SWA";
        public const string PatchManager = "PM";
        public const string Srm = "SRM";
        public const string Olm = "OLM";
        /// <summary>
        /// Mixed-case form whose upper-case spelling is La; the two differ under a case-sensitive
        /// comparison.
        /// </summary>
        public const string OrionLogManager = "OrionLogManager";
        public const string SQL = "SQLEXPRESS";
        public const string DPAIntegrationModule = "DPAIntegrationModule";
        /// <summary>
        /// Upper-case form of DPAIntegrationModule, kept as its own constant because the two
        /// strings differ under ordinal comparison.
        /// </summary>
        public const string DPAIntegrationModuleUpperCase = "DPAINTEGRATIONMODULE";
        public const string DPAIntegrationModuleShortName = "DPAIM";
        public const string Dnt = "DESKTOPNOTIFICATIONTOOL";
        public const string Ipam = "IPAM";
        public const string Udt = "UDT";
        public const string Acm = "ACM";
        public const string Vnqm = "VNQM";
        public const string Wpm = "WPM";
        public const string ToolsetWeb = "TOOLSETWEB";
        /// <summary>
        /// Equals the upper-case form of OrionLogManager, so only a case-insensitive comparison
        /// treats them as one id.
        /// </summary>
        public const string La = "ORIONLOGMANAGER";
        public const string Anm = "ANM";
        public const string Observability = "Observability";
        public const string TftpServer = "TFTPSERVERINSTALLER";
        public const string Virsec = "Virsec";
    }
}
