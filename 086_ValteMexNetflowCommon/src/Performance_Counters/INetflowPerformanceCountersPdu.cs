using System;

namespace ValteMex.Netflow.Common.Performance_Counters
{
    /// <summary>
    /// Responsible for performance counters used for PDU processing.
    /// </summary>
    public interface INetflowPerformanceCountersPdu
    {
        /// <summary>
        /// Increments a counter that counts number of processed IpV4 PDUs.
        /// </summary>
        void ProcessedIpv4Pdu(Int64 count);

        /// <summary>
        /// Increments a counter that counts number of processed IpV6 PDUs.
        /// </summary>
        void ProcessedIpv6Pdu(Int64 count);

        /// <summary>
        /// Increments a counter that counts number of received IpV4 PDUs.
        /// </summary>
        void ReceivedIpv4Pdu(Int64 count);

        /// <summary>
        /// Increments a counter that counts number of received IpV6 PDUs.
        /// </summary>
        void ReceivedIpv6Pdu(Int64 count);

        /// <summary>
        /// Resets every PDU counter managed by this interface.
        /// </summary>
        void ResetAllCounters();
    }
}
