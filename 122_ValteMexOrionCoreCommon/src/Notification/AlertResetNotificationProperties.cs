using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// Alert reset notification
    /// </summary>
    public class AlertResetNotificationProperties : AlertNotificationProperties
    {

        /// <summary>
        /// Gets or sets the reset time.
        /// </summary>
        /// <value>The reset time.</value>
        public DateTime ResetTime { get; set; }
        
        /// <summary>
        /// Gets or sets the object uris.
        /// </summary>
        /// <value>The object uris.</value>
        public IEnumerable<string> ObjectUris { get; set; }

        /// <summary>
        /// Creates the dictionary.
        /// </summary>
        /// <returns></returns>
        public override IDictionary<string, object> CreateDictionary()
        {
            // ResetTime and ObjectUris are added after the base keys and overwrite any existing
            // key of the same name.
            var dictionary = base.CreateDictionary();
            dictionary["ResetTime"] = this.ResetTime;
            dictionary["ObjectUris"] = ObjectUris;
            return dictionary;            
        }
    }
}
