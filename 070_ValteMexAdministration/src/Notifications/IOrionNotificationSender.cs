/*
 * Sends a notification that downloads have completed.
 */
namespace ValteMex.Administration.Notifications
{
    public interface IOrionNotificationSender
    {
        void SendDownloadsCompleted();
    }
}
