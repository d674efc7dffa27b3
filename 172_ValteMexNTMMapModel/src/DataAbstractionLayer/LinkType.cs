namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    /// <summary>
    /// Kinds of map edges (EdgeData.ConnectionType); Custom is NtmTopologyConnectionType.CustomConnection,
    /// Endpoint (an end host attached to a node's port) follows the last topology connection type.
    /// </summary>
    public enum LinkType
    {
        Custom = 5,
        Endpoint = 7
    }
}
