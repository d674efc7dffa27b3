using System.ServiceModel;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    /// <summary>
    /// Abstraction of a factory that provides WCF client channel extension containing engine identity information.
    /// </summary>
    public interface IEngineIdentityChannelExtensionFactory
    {
        /// <summary>
        /// Constructs a <see cref="IExtension{T}"/> to be used to bind engine identity with a channel opened from a client.
        /// </summary>
        /// <param name="engineId">Id of an engine to be set into channel extension to identify sessions </param>
        /// <returns>Channel extension to be bound to a channel</returns>
        IExtension<IContextChannel> Create(int engineId);
    }
}
