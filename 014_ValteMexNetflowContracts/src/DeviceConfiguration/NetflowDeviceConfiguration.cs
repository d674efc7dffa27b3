/*
 * Snapshot of a device's NetFlow setup: export format, collectors, enabled interfaces, collector
 * limit, node, IOS version and flow timeouts. It derives from JobResult, so the same object
 * carries the outcome of the job that produced it. AreEqual decides whether two snapshots match on
 * their comparable settings and logs the first difference. CopyTo overwrites another instance with
 * this one's settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Log = ValteMex.Logging.Log;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.Contracts.DeviceConfiguration
{
    [DataContract(Name = "NetflowDeviceConfiguration", Namespace = "http://schema.example/2009/07/NTA")]
    public class NetflowDeviceConfiguration : JobResult
    {
        /// <summary>
        /// One logger shared by every instance; AreEqual uses it to record why two configurations
        /// differ.
        /// </summary>
        private static readonly Log log = new Log();

        /// <summary>
        /// Order restarts at 1 in this derived contract; the data contract serializer writes the
        /// JobResult members first.
        /// </summary>
        [DataMember(Order = 1, Name = "NetflowExportFormat", IsRequired = true)]
        public NetflowExportFormat NetflowExportFormat { get; set; }

        [DataMember(Order = 2, Name = "NetflowCollectors", IsRequired = true)]
        public List<NetflowCollector> NetflowCollectors { get; set; }

        [DataMember(Order = 3, Name = "NetflowInterfaces", IsRequired = true)]
        public List<NetflowInterface> NetflowInterfaces { get; set; }

        [DataMember(Order = 4, Name = "MaxNetflowCollectors", IsRequired = true)]
        public int MaxNetflowCollectors { get; set; }

        [DataMember(Order = 5, Name = "NodeId", IsRequired = true)]
        public int NodeId { get; set; }

        /// <summary>
        /// IOSVersion and Backout are serialized and copied but play no part in AreEqual.
        /// </summary>
        [DataMember(Order = 6, Name = "IOSVersion", IsRequired = false, EmitDefaultValue = true)]
        public string IOSVersion { get; set; }

        [DataMember(Order = 7, Name = "ActiveTimeoutValue", IsRequired = true)]
        public int ActiveTimeoutValue { get; set; }

        [DataMember(Order = 8, Name = "InActiveTimeoutValue", IsRequired = true)]
        public int InActiveTimeoutValue { get; set; }

        [DataMember(Order = 9, Name = "Backout", IsRequired = false, EmitDefaultValue = true)]
        public bool Backout { get; set; }

        /// <summary>
        /// Checks fields in a fixed order and returns false at the first mismatch after one verbose
        /// log line. The order is node id, export format, collector limit, collectors, interfaces,
        /// then the two timeouts. ErrorCode, Warnings, IOSVersion and Backout are ignored. Both
        /// arguments and their collector and interface lists must be non-null.
        /// </summary>
        public static bool AreEqual(NetflowDeviceConfiguration sourceConfiguration, NetflowDeviceConfiguration configuration)
        {
            if (sourceConfiguration.NodeId != configuration.NodeId)
            {
                log.VerboseFormat("Difference in node id: {0} vs {1}", sourceConfiguration.NodeId, configuration.NodeId);
                return false;
            }
            if (sourceConfiguration.NetflowExportFormat != configuration.NetflowExportFormat)
            {
                log.VerboseFormat("Difference in netflow export format: {0} vs {1}", sourceConfiguration.NetflowExportFormat, configuration.NetflowExportFormat);
                return false;
            }
            if (sourceConfiguration.MaxNetflowCollectors != configuration.MaxNetflowCollectors)
            {
                log.VerboseFormat("Difference in max netflow collectors: {0} vs {1}", sourceConfiguration.MaxNetflowCollectors, configuration.MaxNetflowCollectors);
                return false;
            }

            // compare collectors
            if (sourceConfiguration.NetflowCollectors.Count != configuration.NetflowCollectors.Count)
            {
                log.VerboseFormat("Number of collectors does not match: {0} vs {1}", sourceConfiguration.NetflowCollectors.Count, configuration.NetflowCollectors.Count);
                return false;
            }
            // Collector order does not matter, but duplicates are not counted. With source [A, A]
            // and target [A, B], the counts match and each A finds a match, so the check passes.
            foreach (var sourceCollector in sourceConfiguration.NetflowCollectors)
            {
                // Uses NetflowCollector.Equals, so a match means an identical address string and
                // the same port.
                var configurationCollector = configuration.NetflowCollectors.FirstOrDefault(c => c.Equals(sourceCollector));
                if (configurationCollector == null)
                {
                    log.VerboseFormat("Not found match for netflow collector: {0}", sourceCollector);
                    return false;
                }
            }

            // compare interfaces
            if (sourceConfiguration.NetflowInterfaces.Count != configuration.NetflowInterfaces.Count)
            {
                log.VerboseFormat("Number of netflow interfaces does not match: {0} vs {1}", sourceConfiguration.NetflowInterfaces.Count, configuration.NetflowInterfaces.Count);
                return false;
            }
            foreach (var sourceInterface in sourceConfiguration.NetflowInterfaces)
            {
                // NetflowInterface.Equals ignores Name, so an interface renamed on the device,
                // with the same index and the same ingress and egress flags, still counts as a
                // match.
                var configurationInterface = configuration.NetflowInterfaces.FirstOrDefault(i => i.Equals(sourceInterface));
                if (configurationInterface == null)
                {
                    log.VerboseFormat("Not found match for netflow interface: {0}", sourceInterface);
                    return false;
                }
            }

            if (sourceConfiguration.ActiveTimeoutValue != configuration.ActiveTimeoutValue)
            {
                log.VerboseFormat("Difference in Active Timeout Values: {0} vs {1}", sourceConfiguration.ActiveTimeoutValue, configuration.ActiveTimeoutValue);
                return false;
            }

            if (sourceConfiguration.InActiveTimeoutValue != configuration.InActiveTimeoutValue)
            {
                log.VerboseFormat("Difference in InActive Timeout Values: {0} vs {1}", sourceConfiguration.InActiveTimeoutValue, configuration.InActiveTimeoutValue);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overwrites every setting on the target. ErrorCode and Warnings stay as they were. The
        /// target gets new lists, so adding or removing items on one side leaves the other side
        /// unchanged. The NetflowCollector and NetflowInterface objects inside are still shared. A
        /// null list on this instance makes the List constructor throw.
        /// </summary>
        public void CopyTo(NetflowDeviceConfiguration configuration)
        {
            configuration.NetflowExportFormat = this.NetflowExportFormat;
            configuration.MaxNetflowCollectors = this.MaxNetflowCollectors;

            configuration.NetflowInterfaces = new List<NetflowInterface>(this.NetflowInterfaces);
            configuration.NetflowCollectors = new List<NetflowCollector>(this.NetflowCollectors);
            configuration.ActiveTimeoutValue = this.ActiveTimeoutValue;
            configuration.InActiveTimeoutValue = this.InActiveTimeoutValue;

            configuration.NodeId = this.NodeId;
            configuration.IOSVersion = this.IOSVersion;
            configuration.Backout = this.Backout;
        }
    }
}
