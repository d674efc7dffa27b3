/*
 * Requests an install type: a server type that JSON carries as its enum name through
 * StringEnumConverter, plus the IsHa flag.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Installer.WebApi.Models
{
    public class InstallTypeRequest
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public OrionServerType ServerType { get; set; }

        public bool IsHa { get; set; }
    }
}
