namespace ValteMex.Orion.ActiveDiagnostics.VMAN
{
    /// <summary>
    /// Vman suite host.
    /// </summary>
    public class VmanSuiteHost
    {
        /// <summary>
        /// Gets or sets the host identifier.
        /// </summary>
        /// <value>
        /// The host identifier.
        /// </value>
        public int? HostId { get; set; }

        /// <summary>
        /// Gets or sets the name of the host.
        /// </summary>
        /// <value>
        /// The name of the host.
        /// </value>
        public string HostName { get; set; }

        /// <summary>
        /// Gets or sets the cpu core count.
        /// </summary>
        /// <value>
        /// The cpu core count.
        /// </value>
        public int CPUCoreCount { get; set; }

        /// <summary>
        /// Gets or sets the memory usage.
        /// </summary>
        /// <value>
        /// The memory usage.
        /// </value>
        public double MemoryUsage { get; set; }

        /// <summary>
        /// Gets or sets the cpu usage.
        /// </summary>
        /// <value>
        /// The cpu usage.
        /// </value>
        public int CPUUsage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is cpuover provisioned.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is cpuover provisioned; otherwise, <c>false</c>.
        /// </value>
        public bool CPUOverProvisioned { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is memory over provisioned.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is memory over provisioned; otherwise, <c>false</c>.
        /// </value>
        public bool MemoryOverProvisioned { get; set; }

        /// <summary>
        /// Gets or sets the threshold message.
        /// </summary>
        /// <value>
        /// The threshold message.
        /// </value>
        public ThresHoldMessage ThresholdMessage { get; set; }
    }
}
