using System.Configuration;

namespace Microsoft.Web.Services3.Messaging.Configuration
{
    /// <summary>
    /// Represents the default port configuration element.
    /// </summary>
    public class DefaultPortConfigElement : ConfigurationElement
    {
        /// <summary>
        /// XML attribute name for <see cref="Value" />.
        /// </summary>
        private ConfigurationProperty _value = new ConfigurationProperty("value", typeof(int), 8081,
                                                                         ConfigurationPropertyOptions.IsRequired);

        /// <summary>
        /// Contains the set of <see cref="ConfigurationProperty" /> items
        /// used by the <see cref="DefaultPortConfigElement" />.
        /// </summary>
        private ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection();

        /// <summary>
        /// Public Constructor.
        /// </summary>
        public DefaultPortConfigElement()
        {
            // Registers the value so the base indexer accepts it.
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
        /// Retrieves the value for default setting.
        /// </summary>
        internal int Value
        {
            // Required inside the element; default port 8081 applies only when the element is
            // absent.
            get { return (int) base[_value]; }
        }
    }
}
