/*
 * SQL command that registers the download-completed notification type once: if no row with this
 * type id exists in dbo.NotificationItemTypes, it inserts the type and a matching
 * dbo.NotificationTypePermissions row in the same branch. Running it again finds the type and
 * changes nothing, so neither table gets duplicates.
 */
using System;

using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.Notifications
{
    public class EnsureDownloadCompletedNotificationTypeExistsCommand : SqlDbCommand
    {
        public Guid NotificationTypeId { get; }

        public EnsureDownloadCompletedNotificationTypeExistsCommand()
        {
            // The id comes from DownloadCompletedNotification, so this command and that
            // notification share one type id.
            NotificationTypeId = DownloadCompletedNotification.NotificationTypeId;
        }

        public override string GetSqlQuery()
        {
            return @"
            IF( NOT EXISTS( SELECT 1 FROM [dbo].[NotificationItemTypes] WHERE TypeID = @NotificationTypeId))
            BEGIN
              INSERT INTO [dbo].[NotificationItemTypes] ([TypeID],[TypeName],[Module],[Caption],[DetailsUrl],[DetailsCaption],[Icon],[Description],[DisplayAs])
              VALUES (@NotificationTypeId, 'DownloadFinished', 'Orion.Core', NULL, '/ui/ha/deployment/update', NULL, '/Orion/images/NotificationImages/notification_info.gif', NULL, 'LatestItemTitle')

              INSERT INTO [dbo].[NotificationTypePermissions] ([NotificationTypeID],[RequiredRoleID]) VALUES (@NotificationTypeId, 1)
            END ";
        }
    }
}
