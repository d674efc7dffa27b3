/*
 * Policy details rate layout. The stored integer setting is cast to these values, 0 to 2.
 */
namespace ValteMex.Netflow.Common
{
    public enum CbqosPolicyRateLayout
    {
        Default,
        Percentage,
        Bps,
    }
}
