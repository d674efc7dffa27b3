using System.ComponentModel;
using System.Configuration;

namespace Microsoft.Web.Services3.Messaging.Configuration
{
    /// <summary>
    /// Represents the mtom configuration element.
    /// </summary>
    public class MtomConfigElement : ConfigurationElement
    {
        /// <summary>
        /// XML attribute name for <see cref="SendMode" />.
        /// </summary>
        private ConfigurationProperty _sendMode = new ConfigurationProperty("clientMode",
                                                                            typeof(MtomSendMode), MtomSendMode.Off,
                                                                            new EnumConverter(typeof(MtomSendMode)),
                                                                            null, ConfigurationPropertyOptions.None);

        /// <summary>
        /// XML attribute name for <see cref="ReceiveMode" />.
        /// </summary>
        private ConfigurationProperty _receiveMode = new ConfigurationProperty("serverMode",
                                                                               typeof(MtomReceiveMode), MtomReceiveMode.Optional,
                                                                               new EnumConverter(typeof(MtomReceiveMode)),
                                                                               null, ConfigurationPropertyOptions.None);

        /// <summary>
        /// Defaults to true, so a MIME message whose first part is not the SOAP envelope is
        /// rejected unless this is turned off.
        /// </summary>
        private ConfigurationProperty _requireSoapEnvelopeFirst = new ConfigurationProperty("requireSoapEnvelopeFirst", typeof(bool), true,
                                                                             ConfigurationPropertyOptions.None);

        /// <summary>
        /// Default limit of 64 MIME parts per message.
        /// </summary>
        private ConfigurationProperty _maxMimeParts = new ConfigurationProperty("maxMimeParts",
                                                                            typeof(int), 64,
                                                                            ConfigurationPropertyOptions.None);


        /// <summary>
        /// Contains the set of <see cref="ConfigurationProperty" /> items
        /// used by the <see cref="MtomConfigElement" />.
        /// </summary>
        private ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection();

        /// <summary>
        /// Public Constructor.
        /// </summary>
        public MtomConfigElement()
        {
            // All four attributes must be registered, or the parser rejects them.
            _properties.Add(_sendMode);
            _properties.Add(_receiveMode);
            _properties.Add(_requireSoapEnvelopeFirst);
            _properties.Add(_maxMimeParts);
        }

        /// <summary>
        /// Gets the configuration properties.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// Retrieves the value for XML attribute name <see cref="ReceiveMode" />.
        /// </summary>
        internal MtomReceiveMode ReceiveMode
        {
            // The attribute is named serverMode; the default is Optional.
            get { return (MtomReceiveMode) base[_receiveMode]; }
        }

        /// <summary>
        /// Retrieves the value for XML attribute name <see cref="SendMode" />.
        /// </summary>
        internal MtomSendMode SendMode
        {
            // The attribute is named clientMode; the default is Off.
            get { return (MtomSendMode) base[_sendMode]; }
        }

        internal bool RequireSoapEnvelopeFirst
        {
            get { return (bool) base[_requireSoapEnvelopeFirst]; }
        }

        internal int MaxMimeParts
        {
            get { return (int)base[_maxMimeParts]; }
        }
    }
}
