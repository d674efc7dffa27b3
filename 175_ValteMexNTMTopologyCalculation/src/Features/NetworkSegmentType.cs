namespace ValteMex.NTM.Topology.Calculation.Features
{
    /// <summary>
    /// Network segment type representation
    /// </summary>
    public enum NetworkSegmentType
    {
        /// <summary>
        /// Net segment type by IP range
        /// </summary>
        Range,
        /// <summary>
        /// Net segment type by subnet
        /// </summary>
        Subnet
    }
}
