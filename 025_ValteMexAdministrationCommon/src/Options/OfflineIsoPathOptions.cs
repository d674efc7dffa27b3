/*
 * An empty provider subclass whose Values are filled by OfflineIsoPathOptionsProvider.
 */
namespace ValteMex.Administration.Common.Options
{
    public class OfflineIsoPathOptions : OptionsProviderBase
    {
    }
}
