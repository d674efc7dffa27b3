/*
 * Posts a "downloads finished" notification into Orion. A SQL command first makes sure the
 * notification type is registered, then a notification item is built and inserted through a core
 * business layer proxy. The translator supplies the localized title, and the logger records
 * progress and failures.
 */
using System;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Notifications;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.BusinessLayer;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.BusinessLayer;

namespace ValteMex.Administration.Notifications
{
    /// <summary>
    /// Implements notification sending methods for Orion.
    /// Notifications can be seen within the Orion web app, Orion Notification Manager.
    /// </summary>
    public class OrionNotificationSender : IOrionNotificationSender
    {
        private const string DownloadFinishedUrl = "/ui/ha/deployment/update";
        private const string DownloadFinishedTitle = "All downloads successfully finished";

        private readonly ISqlDatabase sqlDatabase;
        private readonly ITranslator translator;
        private readonly ILogger logger;

        public OrionNotificationSender(ISqlDatabase sqlDatabase, ITranslator translator, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(sqlDatabase, nameof(sqlDatabase));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.sqlDatabase = sqlDatabase;
            this.translator = translator;
            this.logger = loggerFactory(this.GetType());
        }

        public void SendDownloadsCompleted()
        {
            logger.Debug("Sending 'Download Completed' notification");
            // Runs before the insert so the notification type is registered first. An exception
            // from this command reaches the caller, while insert failures below are caught and
            // only logged.
            EnsureDownloadCompletedNotificationTypeExists();
            this.InsertNotificationItem(CreateDownloadCompletedNotification());
        }

        private void InsertNotificationItem(NotificationItem item)
        {
            try
            {
                // A new proxy is created and disposed for each insert. Its error callback does
                // nothing, so failures surface only as exceptions, which the catch below logs
                // without rethrowing.
                using (ICoreBusinessLayer coreBusinessLayer = CoreBusinessLayerProxyCreatorFactory.GetCreator().Create(ex => { }))
                {
                    coreBusinessLayer.InsertNotificationItem(item);
                }
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Failed to create notification item {0} '{1}'\r\n{2}", item.Id, item.Title, e);
            }
        }

        private void EnsureDownloadCompletedNotificationTypeExists()
        {
            sqlDatabase.Execute(new EnsureDownloadCompletedNotificationTypeExistsCommand());
        }

        private NotificationItem CreateDownloadCompletedNotification()
        {
            // Each call gets a fresh Guid and a UTC timestamp, so sending twice creates two
            // separate items. The item has no message, caption or expiry, is not flagged as
            // 64-bit, and links to DownloadFinishedUrl.
            return new DownloadCompletedNotification(
                id: Guid.NewGuid(),
                title: translator.Translate(DownloadFinishedTitle),
                message: null,
                timeStamp: DateTime.UtcNow,
                is64: false,
                url: DownloadFinishedUrl,
                expirationDateTime: null,
                messageCaption: null).Item;
        }
    }
}
