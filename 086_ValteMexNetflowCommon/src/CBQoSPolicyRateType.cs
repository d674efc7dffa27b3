/*
 * Policy rate kind. None is -1, so 0 is not a named member.
 */
namespace ValteMex.Netflow.Common
{
    public enum CBQoSPolicyRateType
    {
        None = -1,
        Bps = 1,
        Percentage = 2
    }
}
