using System.Text.Json;

namespace ValteMex.Licensing.Gen4.Larw
{
    /// <summary>
    /// Telemetry facets sent with a ping; each goes as JSON text in <see cref="Facet.FacetValue"/>.
    /// </summary>
    internal static class WellKnownFacets
    {
        public const string Swids = "swids";
        public const string EvaluationStart = "evaluationStart";

        public static string ToJsonString<T>(this T facet) => JsonSerializer.Serialize(facet);
    }

    internal class FacetSwids
    {
        public string[] Ids { get; set; }
    }

    internal class FacetEvaluationStart
    {
        public string ProductName { get; set; }
        public int LicenseVersion { get; set; }
        public string ProductVersion { get; set; }
        public int DaysRemaining { get; set; }
    }
}
