using System.Configuration;

namespace Microsoft.Web.Services3.Messaging.Configuration
{
    /// <summary>
    /// Represents a generic timeout configuration element.
    /// </summary>
    public class TimeoutConfigElement : ConfigurationElement
    {
        /// <summary>
        /// XML attribute name for <see cref="Value" />.
        /// </summary>
        private ConfigurationProperty _value = new ConfigurationProperty("value", typeof(int), 1000 * 90,
                                                                         ConfigurationPropertyOptions.IsRequired);

        /// <summary>
        /// Contains the set of <see cref="ConfigurationProperty" /> items
        /// used by the <see cref="TimeoutConfigElement" />.
        /// </summary>
        private ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection();

        /// <summary>
        /// Public Constructor.
        /// </summary>
        public TimeoutConfigElement()
        {
            // Registers the value for the base indexer.
            _properties.Add(_value);
        }

        /// <summary>
        /// Gets the configuration properties.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// Retrieves the value for Timeout.
        /// </summary>
        internal int Value
        {
            // In milliseconds: the default 1000 * 90 is 90000, 90 seconds.
            get { return (int) base[_value]; }
        }
    }
}
