/*
 * Contract that returns a free poller availability response, together with the availability enum,
 * which Newtonsoft.Json serialises by member name instead of by number.
 */
#region


using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

#endregion

namespace ValteMex.Administration.Installer.Services
{
    public interface IFreePollerInstallAvailabilityProvider
    {
        FreePollerAvailabilityResponse GetFreePollerAvailabilityResponse();
    }
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FreePollerInstallAvailability
    {
        NotAvailable,
        PossibleInstall,
        ForceInstall
    }
}
