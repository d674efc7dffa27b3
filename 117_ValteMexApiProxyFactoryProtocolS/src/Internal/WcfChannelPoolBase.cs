using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using Microsoft.Practices.TransientFaultHandling;
using ValteMex.Logging;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf.Internal
{
    /// <summary>
    /// Caches one channel factory per pool and opens a new channel for each Acquire; a fault drops
    /// the cached factory so the next call rebuilds it.
    /// </summary>
    internal abstract class WcfChannelPoolBase<TApi, TEndpointDescriptor> : IServiceEndpointApiChannelPool<TApi> where TEndpointDescriptor : WcfEndpointDescriptorBase<TEndpointDescriptor>
    {
        protected WcfChannelPoolBase(IProtocolSupport protocolSupport, IEndpointDescriptor endpointDescriptor, IEndpointBehavior customEndpointBehavior, WcfServiceEndpointMapperBase<TEndpointDescriptor> endpointMapper)
        {
            if (protocolSupport == null)
            {
                throw new ArgumentNullException(nameof(protocolSupport));
            }
            if (endpointDescriptor == null)
            {
                throw new ArgumentNullException(nameof(endpointDescriptor));
            }
            _customEndpointBehavior = customEndpointBehavior ?? throw new ArgumentNullException(nameof(customEndpointBehavior));

            _endpointMapper = endpointMapper ?? throw new ArgumentNullException(nameof(endpointMapper));
            // The descriptor must be exactly the pool's descriptor type, and its connection type
            // must match the protocol support.
            var wcfEndpointDescriptorBase = endpointDescriptor as TEndpointDescriptor;
            if (wcfEndpointDescriptorBase == null)
            {
                throw new InvalidOperationException("Expected parameter type " + typeof(TEndpointDescriptor).FullName + ", but received " + endpointDescriptor.GetType().FullName);
            }
            _endpointDescriptor = wcfEndpointDescriptorBase;
            
            if (!_endpointDescriptor.ConnectionType.Equals(protocolSupport.ConnectionType, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Attempted to use channel pool for incorrect connection type");
            }
        }

        public string FriendlyName => $"WcfChannelPool<{ApiName}, {EndpointDescriptorName}>";

        public ApiChannel<TApi> Acquire()
        {
            // One lock covers factory creation and channel opening, so concurrent Acquire calls
            // run one at a time.
            lock (_channelFactoryLock)
            {
                // Creating a channel factory is an expensive operation, we will reuse the ChannelFactory as long as we can
                if (_channelFactory == null)
                {
                    Log.Trace("Translating connection information from the Service Directory to a WCF service endpoint description...");
                    var serviceEndpoint = _endpointMapper.GetServiceEndpoint<TApi>(_endpointDescriptor);

                    // The factory is built from the binding and address only; the contract comes
                    // from TApi.
                    var channelFactory = new ChannelFactory<TApi>(serviceEndpoint.Binding, serviceEndpoint.Address);

                    try
                    {
                        Log.Trace("Applying the WCF channel factory custom settings...");
                        // The identity behavior is added before the decorator and before Open,
                        // since behaviors must be in place when the factory opens.
                        channelFactory.Endpoint.EndpointBehaviors.Add(_customEndpointBehavior);
                        _endpointDescriptor.WcfChannelFactoryDecorator?.Invoke(channelFactory, _endpointDescriptor, serviceEndpoint);

                        Log.Trace("Opening the WCF channel factory...");
                        // This should not be acquired by the calling code so we do not need to protect it with transient fault handling
                        // it contains no network I/O at this point in WCF implementation - see http://stackoverflow.com/questions/18313464/get-transient-fault-exception-indicator-from-wcf
                        // Note: Microsoft.Practices.TransientFaultHandling.WCF nuget package contains WcfTransientChannelFactory specifically for this purpose
                        channelFactory.Open();
                    }
                    catch
                    {
                        // channel factory could end in a faulted state
                        channelFactory.SafeShutdown();
                        // A factory that failed to open is never cached, so the next Acquire tries
                        // again.
                        throw;
                    }
                    
                    // Caching happens only after a successful Open.
                    _channelFactory = channelFactory;
                }
                
                Log.DebugFormat("Creating a WCF proxy for an API channel '{0}'.", ApiName);
                
                // Creating a Channel per call has no noticeable overhead
                var channel = _endpointMapper.CreateChannel(_channelFactory, _endpointDescriptor);
                
                try
                {
                    // channelFactory.Open() does not perform network I/O, channel open does.
                    // This covers all communication objects (services) created from this factory.
                    _endpointDescriptor.WcfChannelDecorator?.Invoke((IClientChannel)channel, _endpointDescriptor);
                    Log.Trace("Opening the WCF proxy...");
                    ((IClientChannel)channel).Open();
                    
                    return new ApiChannel<TApi>(channel, WcfTransientErrorDetectionStrategy.Instance);
                }
                catch (Exception ex)
                {
                    ((IClientChannel)channel).SafeShutdown();

                    // A transient fault also drops the cached factory, so the next Acquire starts
                    // with a new one; non-transient errors keep it.
                    if (WcfTransientErrorDetectionStrategy.Instance.IsTransient(ex))
                    {
                        RecycleChannelFactory();
                        throw new TransientApiProxyException(ex.Message, ex);
                    }
                    throw;
                }
            }
        }

        public void Release(ApiChannel<TApi> apiChannel, ApiChannelReleaseReason reason)
        {
            Log.DebugFormat("Shutting down an API channel '{0}', reason: {1}.", ApiName, reason);
            ((IClientChannel)apiChannel.Api).SafeShutdown();
            // Only a transient-error release recycles the factory; other releases close just the channel.
            if (reason == ApiChannelReleaseReason.TransientErrorDetected)
            {
                RecycleChannelFactory();
            }
        }
        
        public void Dispose()
        {
            lock (_channelFactoryLock)
            {
                // After dispose a later Acquire would build a new factory, since nothing blocks
                // reuse.
                _channelFactory?.SafeShutdown();
                _channelFactory = null;
            }
        }

        /// <summary>
        /// Closing a factory closes the channels made from it, so only a faulted factory is shut
        /// down; one that still works is dropped and its channels already handed out stay open.
        /// </summary>
        private void RecycleChannelFactory()
        {
            lock (_channelFactoryLock)
            {
                Log.Debug("Recycling cached WCF channel factory due to a communication error observed.");
                if (_channelFactory?.State == CommunicationState.Faulted)
                {
                    _channelFactory.SafeShutdown();
                }
                _channelFactory = null;
            }
        }

        private static readonly Log Log = new Log($"{nameof(WcfChannelPoolBase<TApi, TEndpointDescriptor>)}<{typeof(TApi).Name}, {typeof(TEndpointDescriptor)}>");
        private static readonly string ApiName = typeof(TApi).Name;
        private static readonly string EndpointDescriptorName = typeof(TEndpointDescriptor).Name;
        /// <summary>
        /// Shared by every pool of every closed generic type, so the inspector must stay stateless.
        /// </summary>
        internal static readonly IEndpointBehavior EngineEndpointBehavior = new CustomClientEndpointBehavior(new EngineIdentityMessageInspector());

        private readonly TEndpointDescriptor _endpointDescriptor;
        private readonly IEndpointBehavior _customEndpointBehavior;
        private readonly WcfServiceEndpointMapperBase<TEndpointDescriptor> _endpointMapper;
        private readonly object _channelFactoryLock = new object();
        private ChannelFactory<TApi> _channelFactory;
    }
}
