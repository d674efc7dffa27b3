/*
 * Reports the last error as a message, a set of option strings and the related installed products,
 * using camel-case JSON property names.
 */
using Newtonsoft.Json;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Installer.WebApi.Models
{
    public sealed class LastErrorResponse
    {
        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }

        [JsonProperty("errorOptions")]
        public string[] ErrorOptions { get; set; }

        [JsonProperty("products")] 
        public InstalledProduct[] Products { get; set; }
    }
}
