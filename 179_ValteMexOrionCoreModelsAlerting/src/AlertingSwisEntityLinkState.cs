/*
 * Holds a single flag, HideInGroupByDefault, with no behaviour of its own.
 */
namespace ValteMex.Orion.Core.Models.Alerting
{
    public class AlertingSwisEntityLinkState
    {
        public bool HideInGroupByDefault { get; set; }
    }
}
