namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    /// <summary>
    /// Abstraction of a component that tries to detect the engine identity.
    /// </summary>
    public interface IEngineIdentityProvider
    {
        /// <summary>
        /// Gets an engine identity instance or returns false if the identity can't be detected.
        /// </summary>
        /// <param name="engineIdentity">Output parameter that contains engine identity. The parameter value should be considered only if the method returns true</param>
        /// <returns>True when engine id is resolved or false when the engine can't be detected</returns>
        bool TryGetCurrent(out IEngineIdentity engineIdentity);
    }
}
