/*
 * Describes one configured transport, keyed by its scheme, and creates the ISoapTransport object
 * that serves it. The configuration system uses the public constructor and then calls
 * PostDeserialize, which builds the transport from the type attribute and the element's child
 * nodes. The internal constructor instead makes scheme and type defaults of their properties and
 * builds the transport right away with no configuration data. LoadTransport finds the type, checks
 * that it implements ISoapTransport and invokes either its parameterless constructor or its
 * XmlNodeList constructor. The file also defines two child elements: one for connection limits and
 * one for host allow/deny settings.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Xml;
using Microsoft.Web.Services3.Configuration;

namespace Microsoft.Web.Services3.Messaging.Configuration
{
    /// <summary>
    /// Represents a transport configuration section.
    /// </summary>
    public class MessagingTransportConfiguration : ConfigElementInterceptor
    {
        /// <summary>
        /// XML attribute name for <see cref="Scheme" />.
        /// </summary>
        private ConfigurationProperty _scheme =
            new ConfigurationProperty("scheme", typeof(string), string.Empty,
                                      ConfigurationPropertyOptions.IsKey);

        /// <summary>
        /// XML attribute name for <see cref="TypeName" />.
        /// </summary>
        private ConfigurationProperty _type =
            new ConfigurationProperty("type", typeof(string), null,
                                      ConfigurationPropertyOptions.None);

        /// <summary>
        /// Optional exclusiveAddressUse child element. If it is absent, its default is an
        /// EnabledAttributeElement built with true.
        /// </summary>
        private ConfigurationProperty _exclusiveAddressUse = new ConfigurationProperty("exclusiveAddressUse",
                                                                                       typeof(EnabledAttributeElement),
                                                                                       new EnabledAttributeElement(true));


        /// <summary>
        /// Optional defaultPort child element. The DefaultPortConfigElement type itself requires a
        /// value attribute whose default is 8081.
        /// </summary>
        private ConfigurationProperty _defaultPort = new ConfigurationProperty("defaultPort",
                                                                               typeof(DefaultPortConfigElement),
                                                                               null);

        /// <summary>
        /// Idle timeout child element in milliseconds. Its element type defaults the value to 120 *
        /// 1000, which is 120000 ms.
        /// </summary>
        private ConfigurationProperty _idleTimeout = new ConfigurationProperty("idleTimeoutInMilliSeconds",
                                                                               typeof(IdleTimeoutConfigElement), null);

        /// <summary>
        /// Send timeout child element. TimeoutConfigElement defaults the value to 1000 * 90, which
        /// is 90000 ms.
        /// </summary>
        private ConfigurationProperty _sendTimeout = new ConfigurationProperty("sendTimeoutInMilliSeconds",
                                                                               typeof(TimeoutConfigElement), null);

        /// <summary>
        /// Receive timeout child element. It uses the same TimeoutConfigElement type and 90000 ms
        /// default as the send timeout.
        /// </summary>
        private ConfigurationProperty _receiveTimeout = new ConfigurationProperty("receiveTimeoutInMilliSeconds",
                                                                                  typeof(TimeoutConfigElement), null);

        private ConfigurationProperty _noDelay = new ConfigurationProperty("noDelay",
                                                                           typeof(EnabledAttributeElement),
                                                                           new EnabledAttributeElement(true));

        /// <summary>
        /// Optional connectionLimit child element, which holds inbound and outbound counts.
        /// </summary>
        private ConfigurationProperty _connectionLimit = new ConfigurationProperty("connectionLimit",
                                                                                   typeof(TransportConnectionLimit),
                                                                                   null,
                                                                                   ConfigurationPropertyOptions.None);

		/// <summary>
		/// Optional hosts child element, which holds a default policy string and allow/deny values.
		/// </summary>
		private ConfigurationProperty _hosts = new ConfigurationProperty("hosts",
                                                                                   typeof(TransportHosts),
                                                                                   null,
                                                                                   ConfigurationPropertyOptions.None);
        


        /// <summary>
        /// Contains the set of <see cref="ConfigurationProperty" /> items
        /// used by the <see cref="MessagingTransportConfiguration" />.
        /// </summary>
        private ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection();

        /// <summary>
        /// Transport instance.
        /// </summary>
        private ISoapTransport _transport;

        /// <summary>
        /// Public constructor.
        /// </summary>
        public MessagingTransportConfiguration()
        {
            // Only properties added to _properties are recognised as attributes or child elements
            // of this configuration element.
            _properties.Add(_scheme);
            _properties.Add(_type);
            _properties.Add(_exclusiveAddressUse);
            _properties.Add(_defaultPort);
            _properties.Add(_idleTimeout);
            _properties.Add(_sendTimeout);
            _properties.Add(_receiveTimeout);
            _properties.Add(_noDelay);
            _properties.Add(_connectionLimit);
	        _properties.Add(_hosts);
        }

        /// <summary>
        /// Internal constructor.
        /// <param name="scheme"></param>
        /// <param name="type"></param>
        /// </summary>
        internal MessagingTransportConfiguration(string scheme, string type)
        {
            // These replace the field-initialised scheme and type properties before they are
            // registered. The supplied values become the property defaults, so Scheme and TypeName
            // return them even though no XML was read.
            _scheme = new ConfigurationProperty("scheme",
                                                typeof(string), scheme,
                                                ConfigurationPropertyOptions.IsKey);
            _type = new ConfigurationProperty("type",
                                              typeof(string), type,
                                              ConfigurationPropertyOptions.None);
            _properties.Add(_scheme);
            _properties.Add(_type);
            _properties.Add(_exclusiveAddressUse);
            _properties.Add(_defaultPort);
            _properties.Add(_idleTimeout);
            _properties.Add(_sendTimeout);
            _properties.Add(_receiveTimeout);
            _properties.Add(_noDelay);
            _properties.Add(_connectionLimit);
	        _properties.Add(_hosts);

            // The transport is created eagerly here. A null configData selects the parameterless
            // constructor, so a type without one raises a configuration error at construction
            // time.
            _transport = LoadTransport(TypeName, null);
        }

        /// <summary>
        /// Gets the configuration properties.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// This function uses the retreived configuration xml node to post
        /// configure the type with various types of settings.
        /// </summary>
        protected override void PostDeserialize()
        {
            // This runs after the element has been read from configuration. It passes the
            // inherited ChildNodes list, so a non-null list makes LoadTransport look for the
            // transport's XmlNodeList constructor.
            _transport = LoadTransport(TypeName, ChildNodes);
        }

        /// <summary>
        /// Retrieves a string representation of the protocol used.
        /// </summary>
        internal string Scheme
        {
            // IsKey makes the scheme the identity of this element. The collection also uses it as
            // the lookup key when choosing a transport.
            get { return (string) base[_scheme]; }
        }

        /// <summary>
        /// Retrieves the .Net type of the component.
        /// </summary>
        internal string TypeName
        {
            get { return (string) base[_type]; }
        }

        /// <summary>
        /// Retrieves the transport instance.
        /// </summary>
        internal ISoapTransport Transport
        {
            // This is null until PostDeserialize runs, for instances built by the public
            // constructor.
            get { return _transport; }
        }

        /// <summary>
        /// Load the actual transport instance.
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="configData"></param>
        /// <returns></returns>
        private ISoapTransport LoadTransport(string typeName, XmlNodeList configData)
        {
            Type type = null;
            // With no type attribute, a default type is chosen from the scheme. For example,
            // scheme https gives SoapHttpTransport, and any unlisted scheme raises a configuration
            // error.
            if (typeName == null)
            {
                // defaults...
                if (Scheme == Uri.UriSchemeHttp)
                {
                    type = typeof(SoapHttpTransport);
                }
                else if (Scheme == Uri.UriSchemeHttps)
                {
                    type = typeof(SoapHttpTransport);
                }
                else if (Scheme == SoapTcpTransport.UriScheme)
                {
                    type = typeof(SoapTcpTransport);
                }
                else
                {
                    throw new ConfigurationErrorsException(SR.GetString("WSE022", "transports", "type"));
                }
            }
            else
            {
                // An explicit type name is resolved by TypeHelper. A null result is rejected by
                // the check below.
                type = TypeHelper.GetType(typeName);
            }

            if (type == null)
            {
                throw new ConfigurationErrorsException(SR.GetString("WSE022", "transports", "type"));
            }

            //
            // Confirm the type is legal, then call the constructor to create an instance
            //
            ConstructorInfo constructInfo = null;
            ISoapTransport retVal = null;
            // The interface check comes before any constructor lookup, so a type that does not
            // implement ISoapTransport is reported as such rather than as missing a constructor.
            if (Utility.ImplementsInterface(type, typeof(ISoapTransport)))
            {
                if (configData == null)
                {
                    // Only a public instance constructor with no parameters matches here.
                    constructInfo = type.GetConstructor(BindingFlags.Public | BindingFlags.Instance, null,
                                                        new Type[0], null);
                    if (constructInfo == null)
                    {
                        throw new ConfigurationErrorsException(SR.GetString("WSE037", type.FullName));
                    }

                    retVal = constructInfo.Invoke(null) as ISoapTransport;
                }
                else
                {
                    // Only a public instance constructor that takes exactly one XmlNodeList
                    // parameter matches here. The element's configuration nodes are passed to it.
                    constructInfo = type.GetConstructor(BindingFlags.Public | BindingFlags.Instance, null,
                                                        new Type[] {typeof(XmlNodeList)}, null);
                    if (constructInfo == null)
                    {
                        throw new ConfigurationErrorsException(SR.GetString("WSE037", type.FullName));
                    }

                    retVal = constructInfo.Invoke(new object[] {configData}) as ISoapTransport;
                }
            }
            else
            {
                throw new ConfigurationErrorsException(SR.GetString("WSE041", type.FullName,
                                                                    typeof(ISoapTransport).FullName));
            }

            // The type was checked against ISoapTransport above, so the as-cast yields the new
            // instance.
            return retVal;
        }
    }

    /// <summary>
    /// Connection limit settings for a transport, with inbound and outbound integer attributes that
    /// each default to 16.
    /// </summary>
    public class TransportConnectionLimit: ConfigurationElement
    {
        private ConfigurationProperty _inbound = new ConfigurationProperty("inbound",
                                                                             typeof(int), 16);
        private ConfigurationProperty _outbound = new ConfigurationProperty("outbound",
                                                                              typeof(int), 16);
        /// <summary>
        /// Contains the set of <see cref="ConfigurationProperty" /> items
        /// used by the <see cref="TransportConnectionLimit" />.
        /// </summary>
        private ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection();

        /// <summary>
        /// Public Constructor.
        /// </summary>
        public TransportConnectionLimit()
        {
            _properties.Add(_inbound);
            _properties.Add(_outbound);
        }

        /// <summary>
        /// Gets the configuration properties.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            get { return _properties; }
        }
    }
    
    /// <summary>
    /// Host filtering settings for a transport: a default attribute and optional allow and deny
    /// child elements.
    /// </summary>
    public class TransportHosts : ConfigurationElement
    {
        //
        // XML attribute name for default
        //
        private ConfigurationProperty _default = new ConfigurationProperty("default",
                                                                                   typeof(string), "allow",
                                                                                   ConfigurationPropertyOptions.None);
        /// <summary>
        /// Allow and deny are child elements whose text is exposed through
        /// ValueAttributeElement.Value.
        /// </summary>
        private ConfigurationProperty _allow = new ConfigurationProperty("allow",
                                                                                   typeof(ValueAttributeElement),
                                                                                   null,
                                                                                   ConfigurationPropertyOptions.None);

        private ConfigurationProperty _deny = new ConfigurationProperty("deny",
                                                                                   typeof(ValueAttributeElement),
                                                                                   null,
                                                                                   ConfigurationPropertyOptions.None);


        /// <summary>
        /// Contains the set of <see cref="ConfigurationProperty" /> items
        /// used by the <see cref="TransportHosts" />.
        /// </summary>
        private ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection();

        /// <summary>
        /// Public Constructor.
        /// </summary>
        public TransportHosts()
        {
            _properties.Add(_default);
            _properties.Add(_allow);
            _properties.Add(_deny);
        }

        /// <summary>
        /// Gets the configuration properties.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            get { return _properties; }
        }

        // The defauilt particle used when no matches are found in Allow or Deny or Allow and Deny are missing completely
        internal string Default
        {
            get { return (string)base[_default]; }
        }

        // All values to allow.
        internal string Allow
        {
            get { 
                // This reads the Value of the allow child element through the base indexer.
                return ((ValueAttributeElement)base[_allow]).Value; }
        }
        
        // All values to deny.
        internal string Deny
        {
            get
            {
                return ((ValueAttributeElement) base[_deny]).Value;
            }
        }
    }
}
