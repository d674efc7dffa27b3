/*
 * Shared licensing strings: one identifier, and a pattern matching a space with E, A, AE or EE
 * plus digits, or " Evaluation", then anything.
 */
namespace ValteMex.Orion.Licensing
{
    public static class KnownPublicStrings
    {
        public static readonly string PerLaCarteLicenseReplacedByBundle = "ValteMex.Orion.PerLaCarteLicenseReplacedByBundle";

        public static readonly string ObservabilityNamePattern = @"(( (E|A|AE|EE)\d+)| Evaluation).*";
    }
}
