using System.Threading.Tasks;

namespace ValteMex.Orion.Orchestrators.Meraki.Api
{
    /// <summary>
    /// Communication with Cisco Meraki
    /// </summary>
    public interface ICommunication
    {
        /// <summary>
        /// Generic request
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="uriSuffix">Suffix that will be appended to API base address</param>
        /// <returns>Result of returned API call</returns>
        Task<TResult> RequestAsync<TResult>(string uriSuffix);
    }
}
