using System;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Administration.DataProviders.Notifications
{
    /// <summary>
    /// The "all downloads finished" notification: wraps a NotificationItem of the DownloadFinished
    /// type that EnsureDownloadCompletedNotificationTypeExistsCommand registers.
    /// </summary>
    public class DownloadCompletedNotification
    {
        public static readonly Guid NotificationTypeId = new Guid("6f0c6e38-5d7a-4c55-9b0e-3f1e8d2a7c41");

        public DownloadCompletedNotification(Guid id, string title, string message, DateTime timeStamp, bool is64, string url, DateTime? expirationDateTime, string messageCaption)
        {
            Item = new NotificationItem(id, title, message, timeStamp, false, NotificationTypeId, url, null, null);
        }

        public NotificationItem Item { get; }
    }
}
