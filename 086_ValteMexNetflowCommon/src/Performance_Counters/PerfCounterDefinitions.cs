/*
 * Central list of performance counter names for the NetFlow components. It holds a base category
 * string and constants whose string values are the counter labels, with nested static classes
 * grouping per-protocol, per-version packet, byte and flow rates. Code refers to counters by the
 * constant, but the string value is what reaches the perfmon session, as in
 * NetflowPerformanceCountersPdu, so editing a value renames the counter. Only
 * NetflowCountersCategory is static readonly; the rest are const, and C# compiles const values
 * into the assemblies that reference them.
 */
namespace ValteMex.Netflow.Common.Performance_Counters
{
    public class PerfCounterDefinitions
    {
        /// <summary>
        /// Base category name; other categories are built by appending a suffix, for example "
        /// PDUs" gives "ValteMex NetFlow PDUs".
        /// </summary>
        public static readonly string NetflowCountersCategory = "ValteMex NetFlow"; 

        /// <summary>
        /// Received and processed PDUs each come as a total plus a per-second pair;
        /// NetflowPerformanceCountersPdu adds the same count to both members of the processed pair.
        /// </summary>
        public const string PDU_RECEIVED_PER_SECOND = "PDUs Received Per Second";
        public const string PDU_RECEIVED = "PDUs Received";
        public const string PDU_PROCESSED = "PDUs Processed";
        public const string PDU_PROCESSED_PER_SECOND = "PDUs Processed Per Second";

        /// <summary>
        /// Packet receive counters as a rate and a total, plus a byte rate that has no total
        /// alongside it here.
        /// </summary>
        public const string PACKETS_RECEIVED_PER_SECOND = "Packets Received Per Second";
        public const string PACKETS_RECEIVED = "Packets Received";
        public const string BYTES_PER_SECOND = "Bytes Per Second";

        /// <summary>
        /// Insert counters follow the same total-plus-rate pattern as the PDU counters.
        /// </summary>
        public const string ROWS_INSERTED_PER_SECOND = "Rows Inserted Per Second";
        public const string ROWS_INSERTED = "Rows Inserted";
        /// <summary>
        /// The parenthesised "(x10)" is part of the string, so any lookup by name must include it
        /// exactly.
        /// </summary>
        public const string RECEIVED_VS_INSERTED_RATIO = "Ratio Received Flows/Inserted Rows (x10)";

        /// <summary>
        /// Three input and output pairs; within each pair the labels differ only in the final Input
        /// or Output word.
        /// </summary>
        public const string PDU_AGGREGATION_INPUT = "PDUs Received Aggregation Input";
        public const string PDU_AGGREGATION_OUTPUT = "PDUs Received Aggregation Output";
        public const string PDU_TOP_TALKER_INPUT = "PDUs Top Talker Input";
        public const string PDU_TOP_TALKER_OUTPUT = "PDUs Top Talker Output";
        public const string PDU_INTERFACE_FILTER_INPUT = "PDUs Interface Filter Input";
        public const string PDU_INTERFACE_FILTER_OUTPUT = "PDUs Interface Filter Output";

        /// <summary>
        /// These labels begin with the singular "PDU Dropped:", unlike the plural "PDUs" used by
        /// the constants above.
        /// </summary>
        public const string PDU_DROPPED_UNMONITORED_PROTOCOL = "PDU Dropped: Unmonitored Protocol"; 
        public const string PDU_DROPPED_UNMONITORED_PORT = "PDU Dropped: Unmonitored Port";

        /// <summary>
        /// Four packet drop counters, each label being "Packet Dropped:" followed by the reason.
        /// </summary>
        public const string PACKET_DROPPED_UNKNOWN_FLOWSOURCE = "Packet Dropped: Unknown Flow Source";
        public const string PACKET_DROPPED_UNMANAGED_FLOWSOURCE = "Packet Dropped: Unmanaged Flow Source";
        public const string PACKET_DROPPED_DISABLED_FLOWSOURCE = "Packet Dropped: Disabled Flow Source";
        public const string PACKET_DROPPED_UNRECOGNIZED = "Packet Dropped: Unrecognized/Ignored Format";

        /// <summary>
        /// A byte count and a packet count that share the same reason text after the colon.
        /// </summary>
        public const string BYTES_DROPPED_PERFORMANCE_REASON = "Bytes of Packets Dropped: Insufficient performance";
        public const string PACKETS_DROPPED_PERFORMANCE_REASON = "Packets Dropped: Insufficient performance";

        public const string LISTENER_MEMORY_POOL_USED = "Listener memory pool usage";

        /// <summary>
        /// Per-second rates for IP requests, responses, resolved and unresolved addresses, plus an
        /// unresolved cache size that is not a rate.
        /// </summary>
        public const string IP_REQUESTS_PER_SECOND = "IP Requests Per Second";
        public const string IP_RESPONSES_PER_SECOND = "IP Responses Per Second";
        public const string IP_RESOLVED_PER_SECOND = "IP Resolved Per Second";
        public const string IP_UNRESOLVED_PER_SECOND = "IP UnResolved Per Second";
        public const string IP_UNRESOLVED_CACHE = "IP UnResolved Cache Size";

        /// <summary>
        /// Queue lengths for IP requests and responses, as opposed to the per-second rates above.
        /// </summary>
        public const string IP_REQUESTS_QUEUED = "IP Requests Queued";
        public const string IP_RESPONSES_QUEUED = "IP Responses Queued";

        /// <summary>
        /// Length and size of the same raw packet queue; the size label gives its unit as KB.
        /// </summary>
        public const string PACKET_QUEUE_LENGTH = "Raw Packet Queue Length";
        public const string PACKET_QUEUE_SIZE = "Raw Packet Queue Size (KB)";

        public const string SEARCH_BY_ADDRESSES = "Search By Addresses Set Size";
        public const string SEARCH_BY_PORTS = "Search By Ports Set Size";

        public const string INSERT_DNS_CACHE = "Insert Dns Cache";
        public const string UPDATE_DNS_CACHE = "Update Dns Cache";

        /// <summary>
        /// Total IP address cache size, plus the portions waiting to be updated and inserted.
        /// </summary>
        public const string IP_ADDRESS_CACHE = "IP Address Cache Size";
        public const string IP_ADDRESS_CACHE_FLUSH_TO_UPDATE = "IP Address Cache Size To Update";
        public const string IP_ADDRESS_CACHE_FLUSH_TO_INSERT = "IP Address Cache Size To Insert";

        /// <summary>
        /// The constant name and its label differ; "Cached Data Queue Length" is the text passed
        /// wherever this constant is used.
        /// </summary>
        public const string PRE_FLUSH_THREAD_UTILIZATION = "Cached Data Queue Length";

        /// <summary>
        /// Flush pipeline counts: pre-flushing flows, queued flows, and total, active and pending
        /// workers.
        /// </summary>
        public const string PRE_FLUSHING_FLOW_COUNT = "Pre-flushing Flows Count";
        public const string FLUSHING_QUEUE_FLOWS_COUNT = "Flushing Queue Flows Count";
        public const string FLUSHING_WORKERS_COUNT = "Flushing Workers Count";
        public const string FLUSHING_ACTIVE_WORKERS_COUNT = "Flushing Active Workers Count";
        public const string FLUSHING_PENDING_WORKERS_COUNT = "Flushing Pending Workers Count";

        public const string PACKET_PROCESSING_SUSPENDED = "Packet processing suspended";

        /// <summary>
        /// CBQoS result counts for received, processed and dropped results.
        /// </summary>
        public const string CBQOS_RECEIVED_RESULTS = "CBQoS Results Received";
        public const string CBQOS_PROCESSED_RESULTS = "CBQoS Results Processed";
        public const string CBQOS_DROPPED_RESULTS = "CBQoS Results Dropped";

        /// <summary>
        /// Running totals, as "(total)" in each label states, rather than per-second rates.
        /// </summary>
        public const string DNS_RESOLVED_TOTAL = "DNS completed resolves (total)";
        public const string DNS_FAILED_TOTAL = "DNS failed resolves (total)";

        /// <summary>
        /// Counter and category names for the standard Windows Process category, which is not built
        /// from NetflowCountersCategory.
        /// </summary>
        public const string PERCENT_PROCESSOR_TIME = "% Processor Time";
        public const string PERCENT_PROCESSOR_TIME_CATEGORY = "Process";

        /// <summary>
        /// Three per-second rates for each sFlow version V2, V4 and V5: packets, bytes and flows
        /// received.
        /// </summary>
        public static class SFlowCounters
        {
            public const string V2_PACKET_PER_SECOND = "sFlow V2 Packets Received Per Second";
            public const string V2_BYTE_PER_SECOND = "sFlow V2 Bytes Received Per Second";
            public const string V2_FLOW_PER_SECOND = "sFlow V2 Flows Received Per Second";

            public const string V4_PACKET_PER_SECOND = "sFlow V4 Packets Received Per Second";
            public const string V4_BYTE_PER_SECOND = "sFlow V4 Bytes Received Per Second";
            public const string V4_FLOW_PER_SECOND = "sFlow V4 Flows Received Per Second";

            public const string V5_PACKET_PER_SECOND = "sFlow V5 Packets Received Per Second";
            public const string V5_BYTE_PER_SECOND = "sFlow V5 Bytes Received Per Second";
            public const string V5_FLOW_PER_SECOND = "sFlow V5 Flows Received Per Second";
        }

        /// <summary>
        /// The same three rates for NetFlow V1, V5 and V9 and the V9 WLC variant; these labels
        /// spell the protocol "Netflow".
        /// </summary>
        public static class NetFlowCounters
        {
            public const string V1_PACKET_PER_SECOND = "Netflow V1 Packets Received Per Second";
            public const string V5_PACKET_PER_SECOND = "Netflow V5 Packets Received Per Second";
            public const string V9_PACKET_PER_SECOND = "Netflow V9 Packets Received Per Second";
            public const string V9_WLC_PACKET_PER_SECOND = "Netflow V9 WLC Packets Received Per Second";

            public const string V1_BYTE_PER_SECOND = "Netflow V1 Bytes Received Per Second";
            public const string V5_BYTE_PER_SECOND = "Netflow V5 Bytes Received Per Second";
            public const string V9_BYTE_PER_SECOND = "Netflow V9 Bytes Received Per Second";
            public const string V9_WLC_BYTE_PER_SECOND = "Netflow V9 WLC Bytes Received Per Second";

            public const string V1_FLOW_PER_SECOND = "Netflow V1 Flows Received Per Second";
            public const string V5_FLOW_PER_SECOND = "Netflow V5 Flows Received Per Second";
            public const string V9_FLOW_PER_SECOND = "Netflow V9 Flows Received Per Second";
            public const string V9_WLC_FLOW_PER_SECOND = "Netflow V9 WLC Flows Received Per Second";
        }

        /// <summary>
        /// Packet, byte and flow rates for the local probe, without a version split.
        /// </summary>
        public static class LocalProbeCounters
        {
            public const string PACKET_PER_SECOND = "LocalProbe Packets Received Per Second";
            public const string BYTE_PER_SECOND = "LocalProbe Bytes Received Per Second";
            public const string FLOW_PER_SECOND = "LocalProbe Flows Received Per Second";
        }

        /// <summary>
        /// Packet, byte and flow rates for IPFIX, also without a version split.
        /// </summary>
        public static class IPFIXCounters
        {
            public const string PACKET_PER_SECOND = "IPFIX Packets Received Per Second";
            public const string BYTE_PER_SECOND = "IPFIX Bytes Received Per Second";
            public const string FLOW_PER_SECOND = "IPFIX Flows Received Per Second";
        }
    }
}
