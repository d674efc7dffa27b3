/*
 * Defines a check of a website settings collection for a named pool that returns a validation
 * result.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability.WebsiteSettingsCollectionValidators
{
    internal interface IWebsiteSettingsCollectionValidator
    {
        ValidationResult Validate(WebsiteSettingsCollection settingsCollection, string poolName);
    }
}
