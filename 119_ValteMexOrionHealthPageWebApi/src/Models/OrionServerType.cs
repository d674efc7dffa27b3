/*
 * Server role kinds; MainPoller, the first member, is the default value.
 */
namespace ValteMex.Orion.HealthPage.WebApi.Models
{
    public enum OrionServerType
    {
        MainPoller,
        AdditionalPoller,
        AdditionalWebsite,
        FreePoller,
        Unknown
    }
}
