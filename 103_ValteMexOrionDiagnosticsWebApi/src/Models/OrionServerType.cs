/*
 * Roles an Orion server can have, with Unknown listed last.
 */
namespace ValteMex.Orion.Diagnostics.WebApi.Models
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
