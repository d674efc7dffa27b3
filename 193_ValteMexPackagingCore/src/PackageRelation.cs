using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core
{
    /// <summary>
    /// Package Parent requires package Child.
    /// </summary>
    public sealed class PackageRelation : IPackageRelation
    {
        public PackageRelation(IPackageIdentifier parent, IPackageIdentifier child)
        {
            Parent = parent;
            Child = child;
        }

        public IPackageIdentifier Parent { get; }

        public IPackageIdentifier Child { get; }
    }
}
