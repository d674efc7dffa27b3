using System.Configuration;

namespace Microsoft.Web.Services3.Messaging.Configuration
{
    /// <summary>
    /// Represents the executionTimeout configuration element.
    /// </summary>
    public class ExecutionTimeoutConfigElement : ConfigurationElement
    {
        /// <summary>
        /// XML attribute name for <see cref="Value" />.
        /// </summary>
        private ConfigurationProperty _value =
            new ConfigurationProperty("value", typeof(int), 90,
                                      ConfigurationPropertyOptions.None);

        /// <summary>
        /// Contains the set of <see cref="ConfigurationProperty" /> items
        /// used by the <see cref="ExecutionTimeoutConfigElement" />.
        /// </summary>
        private ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection();

        /// <summary>
        /// Public Constructor.
        /// </summary>
        public ExecutionTimeoutConfigElement()
        {
            // Without this Add the base indexer would not know the value property.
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
        /// Retrieves the timeout value in seconds.
        /// </summary>
        internal int Value
        {
            // Seconds, default 90; the messaging section turns this into a TimeSpan.
            get { return (int) base[_value]; }
        }
    }
}
