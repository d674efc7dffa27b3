/*
 * Declares one bool check relating two package ids, passed in smaller-then-larger order.
 */
namespace ValteMex.Administration.DataProviders.Bundles
{
    public interface IPackagesRelationChecker
    {
        bool IsSubsetOf(string smallerPackageId, string largerPackageId);
    }
}
