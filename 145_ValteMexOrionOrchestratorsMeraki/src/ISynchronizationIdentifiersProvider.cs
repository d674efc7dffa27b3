namespace ValteMex.Orion.Orchestrators.Meraki.Api
{
    /// <summary>
    /// Provide identifiers for communication synchronization
    /// </summary>
    public interface ISynchronizationIdentifiersProvider
    {
        /// <summary>
        /// Get identifier by organization ID
        /// </summary>
        /// <param name="apiBaseAddress"></param>
        /// <param name="apiKey"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        string GetSynchronizationIdentifier(string apiBaseAddress, string apiKey, string orgId);
        
        /// <overloaded />
        string GetSynchronizationIdentifier(string apiBaseAddress, string apiKey);
    }
}
