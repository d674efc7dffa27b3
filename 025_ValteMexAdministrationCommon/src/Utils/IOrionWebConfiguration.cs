/*
 * Declares one query that returns the primary website URI as a string.
 */
namespace ValteMex.Administration.Common.Utils
{
    public interface IOrionWebConfiguration
    {
        string GetPrimaryWebsiteUri();
    }
}
