/*
 * Node states; after NotLicensed = 28, MissingNodeInfo and NodeUnmanaged implicitly take 29 and
 * 30.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.Enums
{
    public enum NodeStatus
    { 
        Unknown = 0,
        Up = 1,
        MonitoringDisabled = 26,
        Disabled = 27,
        NotLicensed = 28,
        MissingNodeInfo,
        NodeUnmanaged
    }
}
