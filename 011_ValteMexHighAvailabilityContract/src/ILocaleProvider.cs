/*
 * Declares one read-only string property, PrimaryLocale, that implementers must supply.
 */
namespace ValteMex.HighAvailability.Contract
{
    public interface ILocaleProvider
    {
        string PrimaryLocale { get; }
    }
}
