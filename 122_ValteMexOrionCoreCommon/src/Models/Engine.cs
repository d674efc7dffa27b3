using System;
using System.Net;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// Class representing Orion Engine object
    /// </summary>
    public class Engine
    {
        /// <summary>
        /// Gets or sets the engine ID.
        /// </summary>
        /// <value>The engine ID.</value>
        public int EngineID { get; set; }


        /// <summary>
        /// Gets or sets the name of the server.
        /// </summary>
        /// <value>The name of the server.</value>
        public string ServerName { get; set; }


        /// <summary>
        /// Gets or sets the IP.
        /// </summary>
        /// <value>The IP.</value>
        public IPAddress IP { get; set; }


        /// <summary>
        /// Gets or sets the type of the server.
        /// </summary>
        /// <value>The type of the server.</value>
        public string ServerType { get; set; }


        /// <summary>
        /// Gets or sets the primary servers.
        /// </summary>
        /// <value>The primary servers.</value>
        public string PrimaryServers { get; set; }


        /// <summary>
        /// Gets or sets the keep alive.
        /// </summary>
        /// <value>The keep alive.</value>
        public DateTime? KeepAlive { get; set; }


        /// <summary>
        /// Gets or sets the fail over active.
        /// </summary>
        /// <value>The fail over active.</value>
        public DateTime? FailOverActive { get; set; }


        /// <summary>
        /// Gets or sets the sys log keep alive.
        /// </summary>
        /// <value>The sys log keep alive.</value>
        public DateTime? SysLogKeepAlive { get; set; }


        /// <summary>
        /// Gets or sets the traps keep alive.
        /// </summary>
        /// <value>The traps keep alive.</value>
        public DateTime? TrapsKeepAlive { get; set; }


        /// <summary>
        /// Gets or sets the restart.
        /// </summary>
        /// <value>The restart.</value>
        public DateTime? Restart { get; set; }


        /// <summary>
        /// Gets or sets the elements.
        /// </summary>
        /// <value>The elements.</value>
        public int? Elements { get; set; }


        /// <summary>
        /// Gets or sets the nodes.
        /// </summary>
        /// <value>The nodes.</value>
        public int? Nodes { get; set; }


        /// <summary>
        /// Gets or sets the interfaces.
        /// </summary>
        /// <value>The interfaces.</value>
        public int? Interfaces { get; set; }


        /// <summary>
        /// Gets or sets the volumes.
        /// </summary>
        /// <value>The volumes.</value>
        public int? Volumes { get; set; }


        /// <summary>
        /// Gets or sets the pollers.
        /// </summary>
        /// <value>The pollers.</value>
        public int? Pollers { get; set; }


        /// <summary>
        /// Gets or sets the max polls per second.
        /// </summary>
        /// <value>The max polls per second.</value>
        public short? MaxPollsPerSecond { get; set; }


        /// <summary>
        /// Gets or sets the max stat polls per second.
        /// </summary>
        /// <value>The max stat polls per second.</value>
        public short? MaxStatPollsPerSecond { get; set; }


        /// <summary>
        /// Gets or sets the node poll interval.
        /// </summary>
        /// <value>The node poll interval.</value>
        public short? NodePollInterval { get; set; }


        /// <summary>
        /// Gets or sets the interface poll interval.
        /// </summary>
        /// <value>The interface poll interval.</value>
        public short? InterfacePollInterval { get; set; }


        /// <summary>
        /// Gets or sets the volume poll interval.
        /// </summary>
        /// <value>The volume poll interval.</value>
        public short? VolumePollInterval { get; set; }


        /// <summary>
        /// Gets or sets the node stat poll interval.
        /// </summary>
        /// <value>The node stat poll interval.</value>
        public short? NodeStatPollInterval { get; set; }


        /// <summary>
        /// Gets or sets the interface stat poll interval.
        /// </summary>
        /// <value>The interface stat poll interval.</value>
        public short? InterfaceStatPollInterval { get; set; }


        /// <summary>
        /// Gets or sets the volume stat poll interval.
        /// </summary>
        /// <value>The volume stat poll interval.</value>
        public short? VolumeStatPollInterval { get; set; }


        /// <summary>
        /// Gets or sets the rediscovery interval.
        /// </summary>
        /// <value>The rediscovery interval.</value>
        public short? RediscoveryInterval { get; set; }


        /// <summary>
        /// Gets or sets the licensed elements.
        /// </summary>
        /// <value>The licensed elements.</value>
        public int? LicensedElements { get; set; }


        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>The serial number.</value>
        public string SerialNumber { get; set; }


        /// <summary>
        /// Gets or sets the license key.
        /// </summary>
        /// <value>The license key.</value>
        public string LicenseKey { get; set; }


        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime? StartTime { get; set; }


        /// <summary>
        /// Gets or sets the name of the company.
        /// </summary>
        /// <value>The name of the company.</value>
        public string CompanyName { get; set; }


        /// <summary>
        /// Gets or sets the customer ID.
        /// </summary>
        /// <value>The customer ID.</value>
        public string CustomerID { get; set; }


        /// <summary>
        /// Gets or sets the evaluation.
        /// </summary>
        /// <value>The evaluation.</value>
        public string Evaluation { get; set; }


        /// <summary>
        /// Gets or sets the eval days left.
        /// </summary>
        /// <value>The eval days left.</value>
        public short? EvalDaysLeft { get; set; }


        /// <summary>
        /// Gets or sets the name of the package.
        /// </summary>
        /// <value>The name of the package.</value>
        public string PackageName { get; set; }


        /// <summary>
        /// Gets or sets the engine version.
        /// </summary>
        /// <value>The engine version.</value>
        public string EngineVersion { get; set; }


        /// <summary>
        /// Gets or sets the windows version.
        /// </summary>
        /// <value>The windows version.</value>
        public string WindowsVersion { get; set; }


        /// <summary>
        /// Gets or sets the service pack.
        /// </summary>
        /// <value>The service pack.</value>
        public string ServicePack { get; set; }


        /// <summary>
        /// Gets or sets the avg CPU util.
        /// </summary>
        /// <value>The avg CPU util.</value>
        public float? AvgCPUUtil { get; set; }


        /// <summary>
        /// Gets or sets the memory util.
        /// </summary>
        /// <value>The memory util.</value>
        public float? MemoryUtil { get; set; }


        /// <summary>
        /// Gets or sets the polling completion.
        /// </summary>
        /// <value>The polling completion.</value>
        public float? PollingCompletion { get; set; }


        /// <summary>
        /// Gets or sets the stat poll interval.
        /// </summary>
        /// <value>The stat poll interval.</value>
        public int? StatPollInterval { get; set; }


        /// <summary>
        /// Gets or sets the business layer port.
        /// </summary>
        /// <value>The business layer port.</value>
        public int? BusinessLayerPort { get; set; }


        /// <summary>
        /// Gets or sets the FIPS mode.
        /// </summary>
        /// <value>The FIPS mode.</value>
        public bool FIPSModeEnabled { get; set; }


        /// <summary>
        /// Gets or sets the master engine ID.
        /// </summary>
        /// <value>The master engine ID.</value>
        public int? MasterEngineID { get; set; }

        /// <summary>
        /// Unlike most status fields here, IsFree and FIPSModeEnabled are plain bool rather than
        /// nullable, so a value that was never set reads as false instead of null. The counters,
        /// intervals and utilisation figures use nullable types, so null means "no value" and must
        /// be told apart from zero.
        /// </summary>
        public bool IsFree { get; set; }
    }
}
