using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// Alert updated notification
    /// </summary>
    public class AlertUpdatedNotificationProperties : AlertNotificationProperties
    {
        /// <summary>
        /// Gets or sets the alert active id.
        /// </summary>
        /// <value>The alert active id.</value>
        public long AlertActiveId { get; set; }
        /// <summary>
        /// Gets or sets whether the alert is acknowledged.
        /// </summary>
        /// <value>Whether the alert is acknowledged.</value>
        public bool Acknowledged { get; set; }
        /// <summary>
        /// Gets or sets the account who acknowledged.
        /// </summary>
        /// <value>The account who acknowledged.</value>
        public string AcknowledgedBy { get; set; }
        /// <summary>
        /// Gets or sets the acknowledge method.
        /// </summary>
        /// <value>The acknowledge method.</value>
        public string AcknowledgedMethod { get; set; }

        /// <summary>
        /// Gets or sets the alert notes.
        /// </summary>
        /// <value>The alert notes.</value>
        public string Notes { get; set; }

         /// <summary>
        /// Gets or sets the alert updated notification type.
        /// </summary>
        /// <value>The alert updated notification type.</value>
        public AlertUpdatedNotificationType Type { get; set; }

        /// <summary>
        /// Creates the dictionary.
        /// </summary>
        /// <returns></returns>
        public override IDictionary<string, object> CreateDictionary()
        {
            // AlertActiveId is always sent, whatever Type holds.
            var dictionary = base.CreateDictionary();
            dictionary["AlertActiveId"] = AlertActiveId;

            // Type is tested as flags, so one update can carry both the acknowledgement and the
            // note fields.
            if ((Type & AlertUpdatedNotificationType.Acknowledged) != 0)
            {
                dictionary["Acknowledged"] = this.Acknowledged;
                dictionary["AcknowledgedBy"] = this.AcknowledgedBy;
                dictionary["AcknowledgedMethod"] = this.AcknowledgedMethod;
            }

            // With no NoteChanged flag set, the Notes key is left out, not sent as null.
            if ((Type & AlertUpdatedNotificationType.NoteChanged) != 0)
            {
                dictionary["Notes"] = this.Notes;
            } 

            return dictionary;
        }
    }
}
