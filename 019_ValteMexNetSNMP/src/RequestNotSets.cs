/*
 * Holds values marking request settings unset: -1 for each integer and NotSet for query type, so
 * unset differs from defaults of zero.
 */
namespace ValteMex.Net.SNMP
{
    internal struct RequestNotSets
    {
        public static int Retries = -1;
        public static int Timeout = -1;
        public static int Version = -1;
        public static int Port = -1;
        public static int TrapTargetPort = -1;
        public static int SendingPort = -1;
        public static SNMPQueryType QueryType = SNMPQueryType.NotSet;
        public static int NonRepeaters = -1;
        public static int MaxReps = -1;
    }
}
