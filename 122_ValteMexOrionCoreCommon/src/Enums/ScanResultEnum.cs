/*
 * Outcomes of a scan; values start at 1, so zero is unnamed.
 */
namespace ValteMex.Orion.Core.Common.Enums
{
    public enum ScanResultEnum
    {
        ExactMatch = 1,
        MultipleMatches = 2,
        NotAMatch = 3,
        NotScanned = 4
    }
}
