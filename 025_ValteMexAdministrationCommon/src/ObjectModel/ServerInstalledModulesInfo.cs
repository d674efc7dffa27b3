/*
 * Per-server record of host name, server type, version and the installed modules, held as a raw
 * JSON string.
 */
namespace ValteMex.Administration.Common.ObjectModel
{
    public sealed class ServerInstalledModulesInfo
    {
        public string HostName { get; set; }
        public string ServerType { get; set; }
        public string ObservabilityVersion { get; set; }
        public string InstalledModulesJson { get; set; }
    }
}
