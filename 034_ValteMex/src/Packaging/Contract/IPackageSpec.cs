namespace ValteMex.Packaging.Contract
{
    /// <summary>
    /// A specification/constraint on an <see cref="IPackageIdentifier"/>.
    /// </summary>
    public interface IPackageSpec
    {
        /// <summary>
        /// Package to match against.
        /// </summary>
        PackageID PackageId { get; }

        /// <summary>
        /// Interval of applicable versions.
        /// </summary>
        VersionInterval VersionInterval { get; }

        /// <summary>
        /// If set, this constraint is limited to specific feature.
        /// </summary>
        Maybe<FeatureName> Feature { get; }
    };
}
