namespace ValteMex.NTM.Client
{
    /// <summary>
    ///     Repository for all category names from the ValteMex.NTM.Data.ConfigurationItem and ValteMex.NTM.Data.Link tables.
    /// </summary>
    internal static class DefaultMapDisplayOptions
    {
        /// <summary>
        /// The option to display the full name of a node
        /// </summary>
        internal static readonly string[] DisplayNodeOptions = {"NodeName"};

        /// <summary>
        /// The option to display the full name of a link
        /// </summary>
        internal static readonly string[] DisplayEdges =
            {
                "InterfaceName", 
                "LinkSpeed1",
                "LinkSpeed10", 
                "LinkSpeed100",
                "LinkSpeed1000",
                "LinkSpeed1GB",
                "LinkSpeed10GB",
                "Layer2",
                "Layer3",
                "Virtualization",
                "CustomConnections"
            };
    }
}
