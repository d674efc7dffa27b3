using System;
using System.Configuration;

namespace Microsoft.Web.Services3.Messaging.Configuration
{
    /// <summary>
    /// Represents the messaging configuration section.
    /// </summary>
    public class MessagingConfiguration : ConfigurationElement
    {
        /// <summary>
        /// XML element name for <see cref="AllowRedirectedResponses" />.
        /// </summary>
        private ConfigurationProperty _allowRedirectedResponses = new ConfigurationProperty("allowRedirectedResponses",
                                                                                            typeof(AllowRedirectedResponseConfigElement),
                                                                                            null, ConfigurationPropertyOptions.None);

        /// <summary>
        /// XML element name for <see cref="ExecutionTimeout" />.
        /// </summary>
        private ConfigurationProperty _executionTimeout =
            new ConfigurationProperty("executionTimeoutInSeconds", typeof(ExecutionTimeoutConfigElement),
                                      null, ConfigurationPropertyOptions.None);

        /// <summary>
        /// XML element name for <see cref="MaxMessageLengthInBytes" />.
        /// </summary>
        private ConfigurationProperty _maxMessageLength = new ConfigurationProperty("maxMessageLength",
                                                                                    typeof(MaxMessageLengthConfigElement),
                                                                                    null, ConfigurationPropertyOptions.None);

        /// <summary>
        /// XML element name for the transports collection.
        /// </summary>
        private ConfigurationProperty _transports = new ConfigurationProperty("transports",
                                                                              typeof(MessagingTransportsCollection),
                                                                              null, ConfigurationPropertyOptions.None);

        /// <summary>
        /// XML element name for the MTOM settings.
        /// </summary>
        private ConfigurationProperty _mtom = new ConfigurationProperty("mtom",
                                                                       typeof(MtomConfigElement), null,
                                                                        ConfigurationPropertyOptions.None);

        /// <summary>
        /// Contains the set of <see cref="ConfigurationProperty" /> items
        /// used by the <see cref="MessagingConfiguration" />.
        /// </summary>
        private ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection();

        /// <summary>
        /// Public constructor.
        /// </summary>
        public MessagingConfiguration()
        {
            // Every child element must be registered here, or the parser rejects it as
            // unrecognized.
            _properties.Add(_allowRedirectedResponses);
            _properties.Add(_executionTimeout);
            _properties.Add(_maxMessageLength);
            _properties.Add(_transports);
            _properties.Add(_mtom);
        }

        /// <summary>
        /// Gets the configuration properties.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// Get the value for the Allow Redirected Response setting.
        /// </summary>
        public bool AllowRedirectedResponses
        {
            get
            {
                AllowRedirectedResponseConfigElement element =
                    (AllowRedirectedResponseConfigElement) base[_allowRedirectedResponses];
                // An absent element yields a default instance, so this gives false rather than
                // throwing.
                return element.Enabled;
            }
        }

        /// <summary>
        /// Retrieves the timeout value for a request..
        /// </summary>
        public TimeSpan ExecutionTimeout
        {
            get
            {
                ExecutionTimeoutConfigElement element = (ExecutionTimeoutConfigElement) base[_executionTimeout];
                // Default 90 seconds gives a TimeSpan of 1:30.
                return TimeSpan.FromSeconds((double) element.Value);
            }
        }

        /// <summary>
        /// Retrieves the value for the maximum size of a message in bytes.
        /// </summary>
        public int MaxMessageLengthInBytes
        {
            get
            {
                MaxMessageLengthConfigElement element = (MaxMessageLengthConfigElement) base[_maxMessageLength];
                int value = element.Value;
                // Shifting left by 10 multiplies by 1024: the default 4096 KB gives 4194304 bytes.
                // -1 passes through unchanged. Values above 2097151 overflow int.
                return value != -1 ? value << 10 /* We want to return bytes, so we have to adjust by 1024 */ : -1;
            }
        }

        // Mtom Properties...

        /// <summary>
        /// Should a MIME Packaged Message be rejected if the SOAP Envelope is not the first MIME part ?
        /// </summary>
        public bool MtomRequireSoapEnvelopeFirst
        {
            get
            {
                MtomConfigElement element = (MtomConfigElement) base[_mtom];
                // The mtom element supplies its own defaults, so each of these getters works with
                // no element in the file.
                return element.RequireSoapEnvelopeFirst;
            }
        }

        /// <summary>
        /// The maximum number of MIME parts to recognize in a MIME Packaged Message.
        /// </summary>
        public int MtomMaxMimeParts
        {
            get
            {
                MtomConfigElement element = (MtomConfigElement) base[_mtom];
                return element.MaxMimeParts;
            }
        }

        /// <summary>
        /// Should a MIME Packaged Message be accepted ?
        /// </summary>
        public MtomReceiveMode MtomReceiveMode
        {
            get
            {
                MtomConfigElement element = (MtomConfigElement) base[_mtom];
                return element.ReceiveMode;
            }
        }

        /// <summary>
        /// Should SOAP messages be sent as MIME Packaged Messages ?
        /// </summary>
        public MtomSendMode MtomSendMode
        {
            get
            {
                MtomConfigElement element = (MtomConfigElement) base[_mtom];
                return element.SendMode;
            }
        }

        /// <summary>
        /// Transport schemes used by soap messages.
        /// </summary>
        public static class Schemes
        {
            /// <summary>
            /// HTTP transport scheme.
            /// </summary>
            public const string HTTP = "http";

            /// <summary>
            /// HTTPS transport scheme.
            /// </summary>
            public const string HTTPS = "https";

            /// <summary>
            /// SOAP.TCP transport scheme.
            /// </summary>
            public const string SOAPTCP = "soap.tcp";

            /// <summary>
            /// ASP.NET transport scheme.
            /// </summary>
            public const string ASPNET = "aspnet";
        }

        /// <summary>
        /// Adds a transport for the given scheme.
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="transport"></param>
        public void AddTransport(string scheme, Type transport)
        {
            // Both arguments are checked before anything is added, so a bad call leaves the
            // collection unchanged.
            if (scheme == null)
            {
                throw new ArgumentNullException("scheme");
            }

            if (transport == null)
            {
                throw new ArgumentNullException("transport");
            }

            MessagingTransportsCollection transportsCollection =
                (MessagingTransportsCollection) base[_transports];
            // The assembly-qualified name lets the type be found outside the calling assembly; the
            // entry replaces any existing one for the same scheme.
            transportsCollection.Add(new MessagingTransportConfiguration(scheme, transport.AssemblyQualifiedName));
        }

        /// <summary>
        /// Retrieves the transport corresponding to the given scheme.
        /// </summary>
        /// <param name="scheme"></param>
        /// <returns></returns>
        public ISoapTransport GetTransport(string scheme)
        {
            MessagingTransportsCollection transportsCollection =
                (MessagingTransportsCollection) base[_transports];

            // Gives null for an unknown scheme.
            return transportsCollection.GetTransport(scheme);
        }
    }
}
