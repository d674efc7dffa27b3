namespace ValteMex.NTM.Topology.Calculation.Features
{
    /// <summary>
    /// Virtualization device feature
    /// </summary>
    public enum VirtualizationDeviceType
    {
        /// <summary>
        /// Feature postsets node as vmWareDataCenter
        /// </summary>
        vmWareDataCenter,

        /// <summary>
        /// Feature postsets node as vmWareESX
        /// </summary>
        vmWareESX,

        /// <summary>
        /// Feature postsets node as vmWareGuest
        /// </summary>
        vmWareGuest,

        /// <summary>
        /// Feature postsets node as hyperVHost
        /// </summary>
        hyperVHost,

        /// <summary>
        /// Feature postsets node as hyperVGuest
        /// </summary>
        hyperVGuest
    }
}
