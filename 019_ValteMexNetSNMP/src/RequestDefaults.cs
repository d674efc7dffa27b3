/*
 * Holds mutable static defaults for SNMP requests: two retries, a 2000 timeout, version 0, query
 * port 161, trap port 162, Get queries.
 */
namespace ValteMex.Net.SNMP
{
    internal struct RequestDefaults
    {
        public static int Retries = 2;
        public static int Timeout = 2000;
        public static int Version = 0;
        public static int Port = 161;
        public static int TrapTargetPort = 162;
        public static int SendingPort = 0;
        public static SNMPQueryType QueryType = SNMPQueryType.Get;
        public static int NonRepeaters = 0;
        public static int MaxReps = 0;
    }
}
