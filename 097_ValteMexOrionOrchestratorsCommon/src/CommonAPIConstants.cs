/*
 * Defines one shared constant string for an API key.
 */
namespace ValteMex.Orion.Orchestrators.Common
{
    public static class CommonAPIConstants
    {
        public const string StubApiKey = "apiKey";
    }
}
