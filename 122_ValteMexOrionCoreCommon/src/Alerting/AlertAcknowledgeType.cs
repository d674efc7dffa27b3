/*
 * Names the channel through which an alert acknowledgement arrived.
 */
namespace ValteMex.Orion.Core.Common.Alerting
{
    public enum AlertAcknowledgeType
    {
        Website = 0,
        Email = 1,
        AlertManager = 2
    }
}
