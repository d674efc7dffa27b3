/*
 * Notification kinds; Unknown is 0 and the default value, and the others count up from 1.
 */
namespace ValteMex.Netflow.Contracts
{
    public enum NetflowNotificationType
    {
        Unknown = 0,
        Error,
        Warning,
        Info,
        Progress
    }
}
