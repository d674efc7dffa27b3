using System.Configuration;

namespace Microsoft.Web.Services3.Messaging.Configuration
{
    /// <summary>
    /// Represents the maxMessageLength configuration element.
    /// </summary>
    public class MaxMessageLengthConfigElement : ConfigurationElement
    {
        /// <summary>
        /// XML attribute name for <see cref="Value" />.
        /// </summary>
        private ConfigurationProperty _value = new ConfigurationProperty("value", typeof(int), 4096,
                                                                         ConfigurationPropertyOptions.None);

        /// <summary>
        /// Contains the set of <see cref="ConfigurationProperty" /> items
        /// used by the <see cref="MaxMessageLengthConfigElement" />.
        /// </summary>
        private ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection();

        /// <summary>
        /// Public Constructor.
        /// </summary>
        public MaxMessageLengthConfigElement()
        {
            // Registers the value so the base indexer and parser accept it.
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
        /// Retreives the value for MaxMessageLength.
        /// </summary>
        internal int Value
        {
            // In kilobytes, default 4096, with -1 kept for no limit; MessagingConfiguration
            // converts to bytes.
            get { return (int) base[_value]; }
        }
    }
}
