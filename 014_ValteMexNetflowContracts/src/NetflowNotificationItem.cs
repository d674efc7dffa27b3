/*
 * Data-contract notification with a GUID code, a type, an optional message, a progress value, a
 * dismissable flag and extra data. Factory methods build error, warning, info and progress items.
 * Among them, only errors are created non-dismissable. CopyTo writes every member onto another
 * instance and returns that instance.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.Contracts
{
    [DataContract(Name = "NetflowNotificationItem", Namespace = "http://schema.valtemex.com/2009/07/NTA")]
    public class NetflowNotificationItem
    {
        [DataMember(Order = 2, Name = "Code", IsRequired = true)]
        public Guid Code { get; set; }
        [DataMember(Order = 3, Name = "Type", IsRequired = true)]
        public NetflowNotificationType Type { get; set; }
        /// <summary>
        /// A null Message is not emitted.
        /// </summary>
        [DataMember(Order = 4, Name = "Message", IsRequired = false, EmitDefaultValue = false)]
        public string Message { get; set; }
        /// <summary>
        /// With EmitDefaultValue false, a progress of exactly 0 is left out of the output, while
        /// the constructor's -1 is still written.
        /// </summary>
        [DataMember(Order = 5, Name = "Progress", IsRequired = false, EmitDefaultValue = false)]
        public float Progress { get; set; }
        [DataMember(Order = 6, Name = "IsDismissable", IsRequired = true)]
        public bool IsDismissable { get; set; } = true;
        [DataMember(Order = 7, Name = "AdditionalData")]
        public string AdditionalData { get; set; }

        public NetflowNotificationItem()
        {
            // Each instance gets a fresh GUID, so even default items have distinct codes; the
            // factory methods overwrite it.
            this.Code = Guid.NewGuid();
            this.Type = NetflowNotificationType.Unknown;
            this.Message = null;
            // Items other than progress items keep -1 here.
            this.Progress = -1f;
        }

        public NetflowNotificationItem CopyTo(NetflowNotificationItem notification)
        {
            // A null target is skipped and null is returned.
            if (notification != null)
            {
                notification.Code = this.Code;
                notification.Type = this.Type;
                notification.Message = this.Message;
                notification.Progress = this.Progress;
                notification.IsDismissable = this.IsDismissable;
                notification.AdditionalData = this.AdditionalData;
            }

            return notification;
        }

        private static NetflowNotificationItem Create(Guid code, string message, NetflowNotificationType type, bool isDismissable = true)
        {
            return new NetflowNotificationItem()
            {
                Code = code,
                Type = type,
                Message = message,
                IsDismissable = isDismissable
            };
        }

        /// <summary>
        /// The default empty message is still serialized, because EmitDefaultValue skips only a
        /// null message.
        /// </summary>
        public static NetflowNotificationItem GetError(Guid code, string message = "")
        {
            // Errors are created non-dismissable; the warning and info factories keep the default
            // of true.
            return Create(code, message, NetflowNotificationType.Error, false);
        }

        public static NetflowNotificationItem GetWarning(Guid code, string message = "")
        {
            return Create(code, message, NetflowNotificationType.Warning);
        }

        public static NetflowNotificationItem GetInfo(Guid code, string message = "")
        {
            return Create(code, message, NetflowNotificationType.Info);
        }

        public static NetflowNotificationItem GetProgress(Guid code, float progress, string message = "")
        {
            // Builds the item directly so it can set Progress; IsDismissable stays true from the
            // initializer.
            return new NetflowNotificationItem()
            {
                Code = code,
                Type = NetflowNotificationType.Progress,
                Message = message,
                Progress = progress
            };
        }
    }
}
