/*
 * Key strings for the NetFlow summary views, grouped under the nested Summary class. Each value is
 * a full, human-readable view title rather than a short identifier.
 */
namespace ValteMex.Netflow.Common
{
    public static class ViewKeys
    {
        /// <summary>
        /// These are constants, so their values are compiled into calling assemblies, and changing
        /// a string here means rebuilding the callers.
        /// </summary>
        public static class Summary
        {
            public const string NtaSummary = "NetFlow Traffic Analyzer Summary";
            public const string Applications = "NetFlow Applications Summary";
            public const string Conversations = "NetFlow Conversations Summary";
            public const string Countries = "NetFlow Countries Summary";
            public const string Endpoints = "NetFlow Endpoints Summary";
            public const string IpGroups = "NetFlow IP Address Groups Summary";
            public const string Protocols = "NetFlow Protocols Summary";
            public const string Receivers = "NetFlow Receivers Summary";
            public const string TypesOfService = "NetFlow Types of Service Summary";
            public const string Transmitters = "NetFlow Transmitters Summary";
            public const string Bgp = "NetFlow BGP Summary";
        }
    }
}
