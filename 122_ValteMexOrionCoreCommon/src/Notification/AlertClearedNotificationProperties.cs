using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// Alert cleared notification
    /// </summary>
    public class AlertClearedNotificationProperties : AlertNotificationProperties
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlertClearedNotificationProperties"/>.
        /// </summary>
        public AlertClearedNotificationProperties() : base()
        {
            // The base default of "Orion.AlertStatus" is replaced here, so cleared alerts report
            // the active-alert type.
            AlertType = "Orion.AlertActive";
        }


        /// <summary>
        /// Gets or sets the cleared time.
        /// </summary>
        /// <value>The cleared time.</value>
        public DateTime ClearedTime { get; set; }
        
        /// <summary>
        /// Gets or sets the object uris.
        /// </summary>
        /// <value>The object uris.</value>
        public IEnumerable<string> ObjectUris { get; set; }

        /// <summary>
        /// Creates the dictionary.
        /// </summary>
        /// <returns>Alert cleared notification</returns>
        public override IDictionary<string, object> CreateDictionary()
        {
            // Keys set here overwrite any of the same name from the base dictionary.
            var dictionary = base.CreateDictionary();
            dictionary["ClearedTime"] = this.ClearedTime;
            // The enumerable is stored as it is, without being copied or enumerated.
            dictionary["ObjectUris"] = this.ObjectUris;
            return dictionary;
        }
    }
}
