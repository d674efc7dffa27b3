/*
 * Process-wide singleton that reports PDU counts to a perfmon session in the category "ValteMex
 * NetFlow PDUs", with separate IPv4 and IPv6 instances. Construction loads the processed,
 * processed-per-second and received counters for both instances. Each processed call adds the same
 * count to both the total counter and the per-second counter.
 */
using ValteMex.Orion.Common;
using ValteMex.Orion.Common.Monitoring;
using System;

namespace ValteMex.Netflow.Common.Performance_Counters
{
    public class NetflowPerformanceCountersPdu : INetflowPerformanceCountersPdu
    {
        private const string instanceIpv4 = "IPv4";
        private const string instanceIpv6 = "IPv6";

        /// <summary>
        /// Lazy&lt;T&gt; creates the single instance on first access, thread-safely by default. The
        /// protected constructor means only subclasses can create further instances.
        /// </summary>
        public static INetflowPerformanceCountersPdu Instance => instance.Value;
        private readonly SWPerfMonSession perfmonSession =
            new SWPerfMonSession(PerfCounterDefinitions.NetflowCountersCategory + " PDUs", "NTA");

        protected NetflowPerformanceCountersPdu()
        {
            // Every counter and instance pair that the increment methods use is loaded here, six
            // in total.
            perfmonSession.LoadCounterToSession(PerfCounterDefinitions.PDU_PROCESSED, instanceIpv4);
            perfmonSession.LoadCounterToSession(PerfCounterDefinitions.PDU_PROCESSED, instanceIpv6);
            perfmonSession.LoadCounterToSession(PerfCounterDefinitions.PDU_PROCESSED_PER_SECOND, instanceIpv4);
            perfmonSession.LoadCounterToSession(PerfCounterDefinitions.PDU_PROCESSED_PER_SECOND, instanceIpv6);
            perfmonSession.LoadCounterToSession(PerfCounterDefinitions.PDU_RECEIVED, instanceIpv4);
            perfmonSession.LoadCounterToSession(PerfCounterDefinitions.PDU_RECEIVED, instanceIpv6);
        }
        public void ResetAllCounters()
        {
            perfmonSession.ResetCounters();
        }

        public void ReceivedIpv4Pdu(long count)
        {
            perfmonSession.IncrementCounter(PerfCounterDefinitions.PDU_RECEIVED, count, instanceIpv4);
        }

        public void ReceivedIpv6Pdu(long count)
        {
            perfmonSession.IncrementCounter(PerfCounterDefinitions.PDU_RECEIVED, count, instanceIpv6);
        }

        public void ProcessedIpv4Pdu(long count)
        {
            perfmonSession.IncrementCounter(PerfCounterDefinitions.PDU_PROCESSED, count, instanceIpv4);
            perfmonSession.IncrementCounter(PerfCounterDefinitions.PDU_PROCESSED_PER_SECOND, count, instanceIpv4);
        }

        public void ProcessedIpv6Pdu(long count)
        {
            perfmonSession.IncrementCounter(PerfCounterDefinitions.PDU_PROCESSED, count, instanceIpv6);
            perfmonSession.IncrementCounter(PerfCounterDefinitions.PDU_PROCESSED_PER_SECOND, count, instanceIpv6);
        }

        /// <summary>
        /// Although declared after Instance, this static initializer runs before any static member
        /// is first used, so Instance never sees it unset.
        /// </summary>
        private static readonly Lazy<NetflowPerformanceCountersPdu> instance =
            new Lazy<NetflowPerformanceCountersPdu>(() => new NetflowPerformanceCountersPdu());
    }
}
