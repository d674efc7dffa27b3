using Data = ValteMex.Reporting.Models.Data; // Nested class reference
using S = ValteMex.Reporting.Models.Selection;
using System;
using System.Xml.Serialization; // Different use of XML in classes. It was used during c# to java conversion
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Data
{
    /// <summary>
    /// Base class for serializable configuration data in many places
    /// </summary>
    [DataContract]
    public class ConfigurationData
    {
        /// <summary>
        /// Instance holder. 
        /// </summary>
        [DataMember]
        public Guid RefId { get; set; }

        /// <summary>
        /// Display title
        /// </summary>
        [DataMember]
        public string DisplayTitle { get; set; }

        /// <summary>
        /// Display subtitle
        /// </summary>
        [DataMember]
        public string DisplaySubTitle { get; set; }

        /// <summary>
        /// Deep Clone
        /// </summary>
        public virtual ConfigurationData CloneConfigurationData()
        {
            // The result is typed as the base class; callers cast it back to the subclass they
            // cloned.
            return Extensions.StaticMethods.Clone<ConfigurationData>(this);
        }
    }
}
