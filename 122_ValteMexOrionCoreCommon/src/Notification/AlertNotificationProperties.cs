using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// The properties for a alert notification
    /// </summary>
    public class AlertNotificationProperties
    {
        /// <summary>
        /// Gets or sets the alert ID.
        /// </summary>
        /// <value>The alert ID.</value>
        public int AlertId { get; set; }
        /// <summary>
        /// Gets or sets the name of the alert.
        /// </summary>
        /// <value>The name of the alert.</value>
        public string AlertName { get; set; }
        /// <summary>
        /// Gets or sets the alert definition id.
        /// </summary>
        /// <value>The alert definition id.</value>
        public Guid AlertDefinitionId { get; set; }
        /// <summary>
        /// Gets or sets the alert object id.
        /// </summary>
        /// <value>The alert object id.</value>
        public int AlertObjectId { get; set; }
        /// <summary>
        /// Gets or sets the object id.
        /// </summary>
        /// <value>The object id.</value>
        public string ObjectId { get; set; }
        /// <summary>
        /// Gets or sets the type of the object.
        /// </summary>
        /// <value>The type of the object.</value>
        public string ObjectType { get; set; }
        /// <summary>
        /// Gets or sets the object caption.
        /// </summary>
        /// <value>The object caption.</value>
        public string ObjectName { get; set; }
        /// <summary>
        /// Gets or sets the net object.
        /// </summary>
        /// <value>The net object.</value>
        public string NetObject { get; set; }
        /// <summary>
        /// Entity caption
        /// </summary>
        public string EntityCaption { get; set; }
        /// <summary>
        /// Gets or sets the trigger time stamp.
        /// </summary>
        /// <value>The trigger time stamp.</value>
        public DateTime TriggerTimeStamp { get; set; }
        /// <summary>
        /// URL to alert details.
        /// </summary>
        public string DetailsUrl { get; set; }
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }
        /// <summary>
        /// Severity of the Alert.
        /// </summary>
        public string Severity { get; set; }
        /// <summary>
        /// Entity Uri 
        /// </summary>
        public string EntityUri { get; set; }
        /// <summary>
        /// Entity Type 
        /// </summary>
        public string EntityType { get; set; }
        /// <summary>
        /// Gets or sets the alert type.
        /// </summary>
        /// <value>The alert type.</value>
        public string AlertType { get; set; } = "Orion.AlertStatus";

        /// <summary>
        /// Gets or sets alert user properties.
        /// </summary>
        /// <value>Alert user properties.</value>
        public IDictionary<string, object> UserProperties { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlertNotificationProperties"/>.
        /// </summary>
        public AlertNotificationProperties()
        {
            // Starts empty and non-null, so CreateDictionary never writes a null for user
            // properties unless a caller sets one.
            UserProperties = new Dictionary<string, object>();
        }

        /// <summary>
        /// Creates the dictionary.
        /// </summary>
        /// <returns><see cref="IDictionary{System.String,System.Object}"/></returns>
        public virtual IDictionary<string, object> CreateDictionary()
        {
            // The key casing here, such as "AlertID" beside "AlertObjectId", is what subscribers
            // see; renaming a key changes the published data.
            return new Dictionary<string, object>
                       {
                           { "AlertID", this.AlertId },
                           { "AlertName", this.AlertName },
                           { "AlertDefinitionId", this.AlertDefinitionId },
                           { "AlertObjectId", this.AlertObjectId },
                           { "ObjectId", this.ObjectId },
                           { "ObjectType", this.ObjectType },
                           { "ObjectName", this.ObjectName },
                           { "NetObject", this.NetObject },
                           { "TriggerTimeStamp", this.TriggerTimeStamp },
                           { "AlertType", this.AlertType },
                           { "DetailsUrl", this.DetailsUrl },
                           { "Message", this.Message },
                           { "Severity", this.Severity },
                           { "EntityUri", this.EntityUri },
                           { "EntityType", this.EntityType },
                           { "EntityCaption", this.EntityCaption },
                           { "UserProperties", this.UserProperties }
                       };
        }
    }
}
