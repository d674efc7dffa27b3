using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// The properties for a alert deleted notification
    /// </summary>
    public class AlertDeletedNotificationProperties
    {
        /// <summary>
        /// Gets or sets the alert object id.
        /// </summary>
        /// <value>The alert object id.</value>
        public int AlertObjectId { get; set; }

        /// <summary>
        /// Creates the dictionary.
        /// </summary>
        /// <returns></returns>
        public virtual IDictionary<string, object> CreateDictionary()
        {
            // The id is sent as a string under "AlertObjectID", in a different case from the
            // "AlertObjectId" key of the base properties.
            return new Dictionary<string, object>
                       {
                           // alerting still uses orion-esque instance types, not swis-compatible URIs
                           { "InstanceType", "Orion.AlertActive" },
                           { "AlertObjectID", Convert.ToString(AlertObjectId)}
                       };
        }
    }
}
