/*
 * String constants naming product licenses. Most values equal their member names through nameof,
 * but NTA, SRM and WebToolset do not, so any match must use the values. ByType.Observability
 * derives "Observability.Evaluation" and "Observability.Commercial" from the Observability
 * constant.
 */
namespace ValteMex.Orion.Feature.Client.Contract
{
    public static class KnownProductLicenses
    {
        public const string Core = nameof(Core);
        public const string DPA = nameof(DPA);
        public const string EOC = nameof(EOC);
        public const string NPM = nameof(NPM);
        public const string NTA = "Orion NetFlow Traffic Analyzer";
        public const string NCM = nameof(NCM);
        public const string SAM = nameof(SAM);
        public const string SCM = nameof(SCM);
        /// <summary>
        /// The value "STM" differs from the member name SRM, so code that compares license names
        /// sees "STM".
        /// </summary>
        public const string SRM = "STM";
        public const string LM = nameof(LM);
        public const string VM = nameof(VM);
        public const string UDT = nameof(UDT);
        public const string VNQM = nameof(VNQM);
        public const string IPAM = nameof(IPAM);
        public const string WPM = nameof(WPM);
        public const string Observability = nameof(Observability);
        public const string WebToolset = "Web Toolset";

        public static class ByType
        {
            public static class Observability
            {
                public const string Evaluation = KnownProductLicenses.Observability + ".Evaluation";
                public const string Commercial = KnownProductLicenses.Observability + ".Commercial";
            }
        }
    }
}
