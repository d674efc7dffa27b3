/*
 * Explicitly numbered values returned by the breakSearch callbacks of ISwisSchemaProvider.
 */
namespace ValteMex.Orion.Core.Common.InformationService
{
    public enum BreakSearchResult
    {
        Break = 0,
        Continue = 1,
        SkipThisAndContinue = 2,
        TakeThisAndBreak = 3
    }
}
