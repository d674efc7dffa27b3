/*
 * The result of comparing two versions: equal, newer or older.
 */
namespace ValteMex.NTM.Common.Helpers
{
    public enum VersionCheckResult
    {
        Equals,
        Newer,
        Older,
    }
}
