using System.Configuration;

namespace Microsoft.Web.Services3.Messaging.Configuration
{
    /// <summary>
    /// Represents a transports collection configuration section.
    /// </summary>
    public class MessagingTransportsCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Public constructor.
        /// </summary>
        public MessagingTransportsCollection()
        {
            // Built-in schemes are added first, so configured entries with the same scheme replace
            // them, because ThrowOnDuplicate is false.
            Add(new MessagingTransportConfiguration(MessagingConfiguration.Schemes.HTTP,
                                                    typeof(SoapHttpTransport).ToString()));
            Add(new MessagingTransportConfiguration(MessagingConfiguration.Schemes.HTTPS,
                                                    typeof(SoapHttpTransport).ToString()));
            Add(new MessagingTransportConfiguration(MessagingConfiguration.Schemes.SOAPTCP,
                                                    typeof(SoapTcpTransport).ToString()));
            Add(new MessagingTransportConfiguration(MessagingConfiguration.Schemes.ASPNET,
                                                    typeof(SoapAspNetTransport).ToString()));
        }

        /// <summary>
        /// Retrieves a new configuration element.
        /// </summary>
        /// <returns></returns>
        protected override ConfigurationElement CreateNewElement()
        {
            return new MessagingTransportConfiguration();
        }

        /// <summary>
        /// Retrieves the key to use for the given element.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override object GetElementKey(ConfigurationElement element)
        {
            MessagingTransportConfiguration transport = (MessagingTransportConfiguration) element;
            // Scheme is the key, so each scheme holds one transport and the comparison is
            // case-sensitive.
            return transport.Scheme;
        }

        /// <summary>
        /// Returns false to indicate that an exception should not be thrown if a duplicate
        /// entry is added, allwoing for replacement of existing types with new types.
        /// </summary>
        protected override bool ThrowOnDuplicate
        {
            // With false, a duplicate scheme replaces the earlier entry instead of raising a
            // configuration error.
            get { return false; }
        }

        /// <summary>
        /// Adds the given element to the collection.
        /// </summary>
        /// <param name="element"></param>
        public void Add(MessagingTransportConfiguration element)
        {
            BaseAdd(element);
        }

        /// <summary>
        /// Returns the transport for the given scheme.
        /// </summary>
        internal ISoapTransport GetTransport(string scheme)
        {
            // Linear scan with ordinal string equality; a null scheme matches nothing, because
            // keys default to an empty string.
            foreach (MessagingTransportConfiguration config in this)
            {
                if (config.Scheme == scheme)
                {
                    return config.Transport;
                }
            }

            return null;
        }
    }
}
