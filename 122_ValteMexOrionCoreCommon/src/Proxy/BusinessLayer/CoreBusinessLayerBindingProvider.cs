/*
 * Supplies WCF bindings for business-layer connections: streamed transfers get one named binding
 * and all other modes get another. For each name it first searches the assembly override
 * configuration, trying the netTcpBinding and customBinding sections, and builds a binding of the
 * matching type from the first entry with that exact name. If no entry is found, it falls back to
 * a binding built in code. A lazily created, thread-safe singleton exposes the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Bindings;
using ValteMex.Orion.Core.Common.Configuration;
using ValteMex.Orion.Core.Common.Enums;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
    public class CoreBusinessLayerBindingProvider : ICoreBusinessLayerBindingProvider
    {
        /// <summary>
        /// ExecutionAndPublication ensures that only one instance is created, even when several
        /// threads first read Instance at once; the Lazy builds it with the parameterless
        /// constructor.
        /// </summary>
        private static readonly Lazy<CoreBusinessLayerBindingProvider> LazyInstance = new Lazy<CoreBusinessLayerBindingProvider>(System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
        private static readonly Log Log = new Log();

        // Add more type mapping here when needed in future. Keep in mind that order must be ascending by restrictive power
        private static readonly Dictionary<Type, string> BindingConfigurationSections = new Dictionary<Type, string>
        {
            [typeof(NetTcpBinding)] = "netTcpBinding",
            [typeof(CustomBinding)] = "customBinding"
        };

        public static ICoreBusinessLayerBindingProvider Instance => LazyInstance.Value;

        public Binding GetBindingForTransferMode(TransferModeEnum transferMode)
        {
            // Any value other than Streamed takes the buffered certificate binding.
            return transferMode == TransferModeEnum.Streamed
                ? GetBinding("Core.NetTcpStreamedBinding.Cert", GetDefaultNetTcpStreamedBinding)
                : GetBinding("Core.WindowsClientOverTcp.ToOrionBusinessLayer.Cert", GetDefaultWindowsClientOverTcpBinding);
        }

        private Binding GetBinding(string bindingName, Func<Binding> defaultBindingProvider)
        {
            var binding = TryGetExistingBindingByName(bindingName);
            // With a null provider this returns only a configured binding or null. Renaming the
            // default to bindingName makes the returned binding carry the requested name in either
            // case.
            if (binding == null && defaultBindingProvider != null)
            {
                binding = defaultBindingProvider();
                binding.Name = bindingName;
            }
            return binding;
        }

        private Binding TryGetExistingBindingByName(string bindingName)
        {
            // Sections are tried in the dictionary's enumeration order, and the first section
            // holding the name wins.
            foreach (var typeAndSectionName in BindingConfigurationSections)
            {
                try
                {
                    // If GetBindings returns null for a section, bindingInfo becomes null instead
                    // of throwing; the name match is ordinal and case-sensitive.
                    var bindingInfo = AssemblyConfigSetting.AssemblyOverrideFile().GetBindings(typeAndSectionName.Value)?
                        .FirstOrDefault(n => String.Equals(n.Binding.Name, bindingName, StringComparison.Ordinal));

                    if (bindingInfo != null)
                    {
                        Log.Debug($"Binding found. [Binding={bindingInfo.Binding.Name},BindingConfiguration={bindingInfo.Location}]");

                        // Activator creates an empty binding of the section's type, for example
                        // NetTcpBinding for netTcpBinding, and ApplyConfiguration then copies the
                        // configured settings onto it.
                        var configuredBinding = (Binding) Activator.CreateInstance(typeAndSectionName.Key);
                        configuredBinding.Name = bindingInfo.Binding.Name;
                        bindingInfo.Binding.ApplyConfiguration(configuredBinding);

                        return configuredBinding;
                    }
                }
                catch (Exception e)
                {
                    // Failures are logged only at debug level and the loop moves on to the next
                    // section, so a broken entry ends in the default built in code.
                    Log.Debug($"Failed to load binding '{bindingName}' from configuraiton file: {e.Message}");
                }
            }

            Log.Debug($"Binding not found. '{bindingName}'");
            return null;
        }

        private NetTcpBinding GetDefaultWindowsClientOverTcpBinding()
        {
            Log.DebugFormat("Using default netTcpBuffeder binding");

            // Every reader quota is raised to Int32.MaxValue, so large messages are not rejected
            // by size or depth limits.
            var quotas = new XmlDictionaryReaderQuotas{MaxArrayLength = Int32.MaxValue, MaxStringContentLength = Int32.MaxValue, MaxBytesPerRead = Int32.MaxValue, MaxDepth = Int32.MaxValue};
            // Uses transport-level security, with the client proving its identity by certificate.
            var security = new NetTcpSecurity {Mode = SecurityMode.Transport, Transport = {ClientCredentialType = TcpClientCredentialType.Certificate}};

            // Port sharing lets this TCP listener share its port, and the send timeout is five
            // minutes.
            return new NetTcpBinding
            {
                PortSharingEnabled = true,
                MaxBufferSize = Int32.MaxValue,
                MaxReceivedMessageSize = Int32.MaxValue,
                ReaderQuotas = quotas,
                SendTimeout = TimeSpan.FromMinutes(5),
                Security = security,
            };
        }

        private CustomBinding GetDefaultNetTcpStreamedBinding()
        {
            Log.DebugFormat("Using default netTcpStreamed binding");

            // The encoder wraps binary encoding in GZip. The CustomBinding stacks the encoder,
            // transaction flow, SSL stream security and finally the TCP transport, which WCF
            // requires as the last element.
            var binding = new GZipMessageEncodingBindingElement(new BinaryMessageEncodingBindingElement());
            var flow = new TransactionFlowBindingElement();
            var security = new SslStreamSecurityBindingElement {RequireClientCertificate = true};
            var transport = new TcpTransportBindingElement
            {
                MaxReceivedMessageSize = Int32.MaxValue,
                PortSharingEnabled = true,
                MaxBufferSize = Int32.MaxValue,
                TransferMode = TransferMode.Streamed
            };

            // Streamed transfer with 20-minute send and receive timeouts leaves room for long
            // transfers.
            return new CustomBinding(binding, flow, security, transport) {SendTimeout = TimeSpan.FromMinutes(20), ReceiveTimeout = TimeSpan.FromMinutes(20)};
        }
    }
}
