/*
 * Exposes one query that returns a boolean default opt-in value.
 */
namespace ValteMex.OrionImprovement.Client
{
    public interface IGeoLocationClient
    {
        bool GetDefaultOptIn();
    }
}
