/*
 * Shared word lists for the file-name resolvers. SWNames are matched as whole words and change how
 * a file name is read; ValuesToSkip are matched as substrings and cause a word to be dropped.
 */
namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    public static class CommonNames
    {
        private const string SWName = "valtemex";
        private const string HCOName = "hco";

        public static readonly string[] SWNames = { SWName, HCOName };

        public static readonly string[] ValuesToSkip =
        {SWName, HCOName, "hybrid", "cloud", "orion", "observability", "offline", "installer", "systems",
            "offlineinstaller", "bundle", "rc1", "rc2", "rc3", "rc4", "sr", "hf", "eval", "rtm", "soc"};
    }
}
