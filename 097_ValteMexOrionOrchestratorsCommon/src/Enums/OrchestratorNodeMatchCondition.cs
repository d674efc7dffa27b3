/*
 * Enumerates node match conditions, with Default fixed at zero and the rest numbered in order
 * after it.
 */
namespace ValteMex.Orion.Orchestrators.Common.Enums
{
    public enum OrchestratorNodeMatchCondition
    {
        Default = 0,
        Strict,
        SysName,
        Ip,
        Mac,
        SysNameAndIp,
        SysNameAndMac,
        IpAndMac
    }
}
