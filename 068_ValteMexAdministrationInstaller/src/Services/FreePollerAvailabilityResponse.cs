/*
 * Holds the availability verdict together with a comma-separated list of the compatible product
 * names.
 */
namespace ValteMex.Administration.Installer.Services
{
    public class FreePollerAvailabilityResponse
    {
        public FreePollerInstallAvailability Availability { get; set; }
        public string Products { get; set; }
    }
}
