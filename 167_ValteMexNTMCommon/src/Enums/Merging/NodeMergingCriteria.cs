/*
 * Chooses whether nodes are matched by host name or by IP address.
 */
namespace ValteMex.NTM.Common.Enums.Merging
{
    public enum NodeMergingCriteria
    {
        HostName,

        IpAddress
    }
}
