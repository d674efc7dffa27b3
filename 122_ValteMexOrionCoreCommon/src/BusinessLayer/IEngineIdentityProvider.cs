namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    /// <summary>
    /// Provides ability to retrieve engine identifier passed over messages.
    /// </summary>
    public interface IEngineIdentityProvider
    {
        /// <summary>
        /// Returns false when no header or no current call.
        /// </summary>
        bool TryGetCurrent(out IEngineIdentity engineIdentity);
    }
}
