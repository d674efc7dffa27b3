namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    /// <summary>
    /// Abstracts an information about an identity of an engine.
    /// This information is used for the service backside sessions discovery.
    /// </summary>
    public interface IEngineIdentity
    {
        /// <summary>
        /// Identity of a machine running the engine or Hyper-V cluster instance.
        /// </summary>
        int EngineId { get; }
    }
}
