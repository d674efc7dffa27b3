using System.Configuration;

namespace Microsoft.Web.Services3.Messaging.Configuration
{
    /// <summary>
    /// Represents the idle timeout configuration element.
    /// </summary>
    public class IdleTimeoutConfigElement : ConfigurationElement
    {
        /// <summary>
        /// XML attribute name for <see cref="Value" />.
        /// </summary>
        private ConfigurationProperty _value = new ConfigurationProperty("value", typeof(int), 120 * 1000,
                                                                         ConfigurationPropertyOptions.IsRequired);

        /// <summary>
        /// Contains the set of <see cref="ConfigurationProperty" /> items
        /// used by the <see cref="IdleTimeoutConfigElement" />.
        /// </summary>
        private ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection();

        /// <summary>
        /// Public Constructor.
        /// </summary>
        public IdleTimeoutConfigElement()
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
        /// Retrieves the value for IdleTimeout.
        /// </summary>
        internal int Value
        {
            // In milliseconds: the default 120 * 1000 is 120000, two minutes.
            get { return (int) base[_value]; }
        }
    }
}
