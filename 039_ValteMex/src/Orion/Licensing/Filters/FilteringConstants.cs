/*
 * Defines string constants for license filter tags; DeprecatedTemplateIdsLicenseFilter passes
 * DeprecatedLicenseString as its tag, and a stored tag is what RemoveLicenseFilter(string) deletes
 * by.
 */
namespace ValteMex.Orion.Licensing.Filters
{
    public class FilteringConstants
    {
        public const string DeprecatedLicenseString = "Deprecated license removed";
        public const string LicenseNotExpiredString = "Not expired license removed";
        public const string LicenseExpiredString = "Expired license removed";
        public const string SwitchModuleModeString = "Switch license to module mode";
        public const string SwitchObservabilityModeString = "Switch license to Observability mode";
        public const string EvalObservabilityOverCommercialObservability = "Hiding commercial for Eval";
    }
}
