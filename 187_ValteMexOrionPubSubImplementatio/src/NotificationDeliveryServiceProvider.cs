/*
 * Creates WCF duplex client proxies that deliver notifications to a subscriber over net.tcp on
 * port 17777 of the primary server. A subscriber's reliable-session flag selects between two
 * endpoint URIs and two binding names. Each binding is taken from the assembly's own .config file
 * when a binding of that name is defined there, and is built in code otherwise. The injected
 * collaborators supply the endpoint identity, certificate credentials and the IIS-host check. The
 * shorter constructors chain down to the four-argument one and fill in "localhost" and the shared
 * default instances.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.Xml;

using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Logging;
using ValteMex.Orion.Channels;
using ValteMex.Orion.Channels.Security;

namespace ValteMex.Orion.PubSub.Implementation
{
    public class NotificationDeliveryServiceProvider : INotificationDeliveryServiceProvider
    {
        #region constants to build client endpoint
        /// <summary>
        /// These names are looked up in the config file and are also used as the Name of a binding
        /// built in code.
        /// </summary>
        const string EndpointBindingConfigurationName = "Certificate";
        const string EndpointReliableConfigurationName = "CertificateReliable";

        /// <summary>
        /// The "{0}" slot in both URI templates is filled with primaryServerName.
        /// </summary>
        const string EndpointUriLegacyFormat = "net.tcp://{0}:17777/ValteMex/InformationService/v3/Orion/IndicationDelivery/certificate";
        const string EndpointUriReliableFormat = "net.tcp://{0}:17777/ValteMex/InformationService/v3/Orion/IndicationDelivery/certificateReliable";
        #endregion

        private readonly IEndpointIdentityProvider EndpointIdentityProvider;
        private readonly IEndpointSecurityConfigurator EndpointSecurityConfigurator;
        private readonly IEndpointEnvironmentConfiguration EndpointEnvironmentConfiguration;

        private readonly string primaryServerName;

        public NotificationDeliveryServiceProvider()
            : this("localhost")
        {
        }

        public NotificationDeliveryServiceProvider(string primaryServerName)
            : this(primaryServerName, OrionEndpointIdentityAdapter.Instance, OrionEndpointSecurityAdapter.Instance)
        {
        }

        public NotificationDeliveryServiceProvider(string primaryServerName, IEndpointIdentityProvider endpointIdentityProvider, IEndpointSecurityConfigurator endpointSecurityConfigurator)
            : this(primaryServerName, endpointIdentityProvider, endpointSecurityConfigurator, OrionEndpointEnvironmentConfig.Instance)
        {
        }

        /// <summary>
        /// Dependencies are checked before the server name, so a null dependency is reported even
        /// when the name is also blank.
        /// </summary>
        public NotificationDeliveryServiceProvider(string primaryServerName, IEndpointIdentityProvider endpointIdentityProvider, IEndpointSecurityConfigurator endpointSecurityConfigurator, IEndpointEnvironmentConfiguration endpointEnvironmentConfiguration)
        {
            EndpointIdentityProvider = endpointIdentityProvider ?? throw new ArgumentNullException(nameof(endpointIdentityProvider));
            EndpointSecurityConfigurator = endpointSecurityConfigurator ?? throw new ArgumentNullException(nameof(endpointSecurityConfigurator));
            EndpointEnvironmentConfiguration = endpointEnvironmentConfiguration ?? throw new ArgumentNullException(nameof(endpointEnvironmentConfiguration));

            if (string.IsNullOrWhiteSpace(primaryServerName))
            {
                throw new ArgumentException($@"Value can not be null or empty.", nameof(primaryServerName));
            }

            this.primaryServerName = primaryServerName;
        }

        public INotificationDeliveryServiceProxy CreateNotificationDeliveryService(INotificationSubscriber subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }

            Uri uriEndpoint;
            NetTcpBinding binding;
            // Only an IWcfNotificationSubscriber that asks for a reliable session takes this
            // branch; every other subscriber gets the legacy endpoint.
            if (subscriber is IWcfNotificationSubscriber wcfSubscriber && wcfSubscriber.UseReliableSession)
            {
                // Throws before any binding or proxy exists, so nothing needs cleaning up.
                if (EndpointEnvironmentConfiguration.IsInternetInformationServiceHost)
                {
                    throw new InvalidOperationException("WCF ReliableSession not allowed in IIS");
                }

                binding = GetOrCreateBinding(EndpointReliableConfigurationName, true);
                uriEndpoint = new Uri(string.Format(EndpointUriReliableFormat, primaryServerName));
            }
            else
            {
                binding = GetOrCreateBinding(EndpointBindingConfigurationName, false);
                uriEndpoint = new Uri(string.Format(EndpointUriLegacyFormat, primaryServerName));
            }

            // The identity is resolved for the exact URI that was chosen, reliable or legacy.
            var endpointAddress = new EndpointAddress(uriEndpoint, EndpointIdentityProvider.GetIdentity(uriEndpoint));

            // The subscriber becomes the callback object of the duplex channel through the
            // InstanceContext.
            var newClient = new NotificationDeliveryServiceProxy(new InstanceContext(subscriber), binding, endpointAddress);
            ClientCredentials creds = newClient.ChannelFactory.Credentials;
            if (creds == null)
            {
                throw new InvalidOperationException(string.Format("{0}@{1}::ChannelFactory.Credentials is null", binding.Name, endpointAddress));
            }
            // Certificate authentication must be configured before the next step reads the client
            // certificate.
            EndpointSecurityConfigurator.ConfigureCertificateAuthentication(creds);

            try
            {
                // Copies the client certificate into the default service certificate. Any
                // exception here is only logged, and the proxy is still returned.
                creds.ServiceCertificate.DefaultCertificate = creds.ClientCertificate.Certificate;
            }
            catch (Exception ex)
            {
                _log.WarnFormat("{0}: {1}", nameof(CreateNotificationDeliveryService), ex);
            }
            return newClient;
        }

        #region configuration TCP binding
        /// <summary>
        /// A binding found in config wins outright, and makeReliable is then ignored. Only a
        /// binding built in code gets the reliable-session settings.
        /// </summary>
        internal virtual NetTcpBinding GetOrCreateBinding(string bindingName, bool makeReliable)
        {
            NetTcpBinding binding;
            if (GetConfigBinding(bindingName, out binding))
            {
                return binding;
            }

            // In-code defaults: close and open time out after 1 h 10 min, send after 1 h 30 min
            // and receive after 1 h 6 min. Message, buffer and reader quotas are set to
            // int.MaxValue, and transport security uses client certificates.
            NetTcpBinding result = new NetTcpBinding
            {
                Name = bindingName,
                PortSharingEnabled = true,

                MaxBufferSize = int.MaxValue,
                MaxReceivedMessageSize = 0x7fffffff,//2147483647
                CloseTimeout = new TimeSpan(0, 1, 10, 0),
                OpenTimeout = new TimeSpan(0, 1, 10, 0),
                SendTimeout = new TimeSpan(0, 1, 30, 0),
                ReceiveTimeout = new TimeSpan(0, 1, 6, 0),

                Security = new NetTcpSecurity
                {
                    Mode = SecurityMode.Transport,
                    Transport = new TcpTransportSecurity
                    {
                        ClientCredentialType = TcpClientCredentialType.Certificate,
                    }
                },
                ReaderQuotas = new XmlDictionaryReaderQuotas
                {
                    MaxArrayLength = 0x7fffffff,
                    MaxStringContentLength = 0x7fffffff
                }
            };

            // The inactivity timeout 24.20:31:23.647 equals int.MaxValue milliseconds: 24 d + 20 h
            // + 31 min + 23 s = 2,147,483 s, plus 647 ms, gives 2,147,483,647 ms. Receive timeout
            // is unlimited, and the session is reliable but unordered.
            if (makeReliable)
            {
                result.ReceiveTimeout = TimeSpan.MaxValue;
                result.ReliableSession = new OptionalReliableSession()
                {
                    Enabled = true,
                    Ordered = false,
                    InactivityTimeout = new TimeSpan(24, 20, 31, 23, 647), // 24.20:31:23.6470000
                };
            }
            return result;
        }
        static readonly Log _log = new Log(typeof(NotificationDeliveryServiceProvider));
        /// <summary>
        /// Returns true only when the file holds a net.tcp binding with this exact name, which is
        /// then applied to a new binding. A missing file, section or name, or any exception, is
        /// logged as a warning and gives false.
        /// </summary>
        internal virtual bool GetConfigBinding(string bindingName, out NetTcpBinding binding)
        {
            binding = null;
            // Example: a module at "C:\app\Lib.dll" maps to the config file
            // "C:\app\Lib.dll.config".
            var cfgPath = GetType().Assembly.ManifestModule.FullyQualifiedName + @".config";
            try
            {
                var fileMap = new ExeConfigurationFileMap();
                fileMap.ExeConfigFilename = cfgPath;
                // The null-conditional chain turns a missing serviceModel group or bindings
                // section into null instead of an exception.
                NetTcpBindingCollectionElement endpoints = ServiceModelSectionGroup.GetSectionGroup(ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None))?.Bindings?.NetTcpBinding;
                if (endpoints != null)
                {
                    if (endpoints.ContainsKey(bindingName))
                    {
                        // ContainsKey only confirms the name exists; the loop fetches the matching
                        // element so its settings can be applied.
                        foreach (NetTcpBindingElement e in endpoints.Bindings)
                        {
                            if (e.Name == bindingName)
                            {
                                binding = new NetTcpBinding { Name = bindingName };
                                e.ApplyConfiguration(binding);
                                return true;
                            }
                        }
                    }
                }
                // Reached when the section is absent or no element matched the name.
                _log.WarnFormat("NetTcpBinding({0}) '{1}' N/A", bindingName, cfgPath);
            }
            catch (Exception ex)
            {
                _log.WarnFormat("NetTcpBinding({0}) '{1}' {2}", bindingName, cfgPath, ex);
                return false;
            }
            return false;
        }

        #endregion
    }
}
