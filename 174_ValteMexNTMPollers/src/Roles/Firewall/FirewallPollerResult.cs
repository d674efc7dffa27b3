/*
 * Empty result type for firewall polls, adding nothing to PollerResultBase beyond a public
 * parameterless constructor.
 */
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Roles.Firewall
{
    public class FirewallPollerResult : PollerResultBase
    {
        public FirewallPollerResult()
        {
        }
    }
}
