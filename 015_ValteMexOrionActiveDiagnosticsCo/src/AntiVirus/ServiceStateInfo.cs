namespace ValteMex.Orion.ActiveDiagnostics.Core.AntiVirus
{
    /// <summary>
    /// Stores a service name and its state.
    /// </summary>
    internal class ServiceStateInfo
    {
        /// <summary>
        /// Gets or sets the service name
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Gets or sets the service state
        /// </summary>
        public string ServiceState { get; set; }
    }
}
