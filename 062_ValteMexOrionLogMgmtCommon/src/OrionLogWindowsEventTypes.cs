/*
 * Lists Windows event IDs as static properties that each return a fixed integer; because they are
 * properties rather than constants, they cannot serve as case labels or attribute arguments.
 */
namespace ValteMex.Orion.LogMgmt.Common
{
    public static class OrionLogWindowsEventTypes
    {
        public static int ServiceRegistrationSucceeded => 1003;
        public static int ServiceRegistrationFailed => 1004;
        public static int ServiceUnhandledException => 1005;
        public static int ServiceStopped => 1006;
        public static int ServiceStartFailed => 1007;
        public static int ServiceContinued => 1008;
        public static int ServicePaused => 1009;
        public static int MibUnavailable => 1010;
        public static int VarBindingsOidMissing => 1023;
        public static int PacketProcessingFailed => 1024;
        public static int KeepAliveUpdateFailed => 1026;
        public static int FeatureUnlicensed => 1027;
        public static int FeatureManagerFailed => 1028;
        public static int DatabaseLoginFailed => 1029;
    }
}
