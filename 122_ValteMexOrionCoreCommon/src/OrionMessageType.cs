/*
 * Distinguishes message kinds: advanced and basic alerts, events, and syslog, trap and audit
 * messages.
 */
namespace ValteMex.Orion.Core.Common
{
    public enum OrionMessageType
    {
        ADVANCED_ALERT = 0,
        BASIC_ALERT = 1,
        EVENT_MESSAGE = 2,
        SYSLOG_MESSAGE = 3,
        TRAP_MESSAGE = 4,
        AUDIT_MESSAGE = 5
    }
}
