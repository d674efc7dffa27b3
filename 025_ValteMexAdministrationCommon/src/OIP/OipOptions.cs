/*
 * Carries the endpoint URL, explicit opt-in and session id that OipInitializer uses.
 */
namespace ValteMex.Administration.Common.OIP
{
    public class OipOptions
    {
        public string OipNumber { get; set; }        
        public string OipEndpointBaseUrl { get; set; }
        /// <summary>
        /// Null means no explicit choice, so OipInitializer falls back to the registry,
        /// configuration or geolocation.
        /// </summary>
        public bool? OipOptIn { get; set; }
        public string SessionId { get; set; }
    }
}
