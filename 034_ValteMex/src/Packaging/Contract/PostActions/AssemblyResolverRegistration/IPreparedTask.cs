namespace ValteMex.Packaging.Contract.PostActions.AssemblyResolverRegistration
{
    using System.Collections.Generic;

    /// <summary>
    /// Paths to assembly resolver files related to a specific <see cref="PackageID"/>.
    /// </summary>
    public interface IPreparedTask
    {
        /// <summary>
        /// PackageId containing the assembly resolver files.
        /// </summary>
        PackageID Package { get; }

        /// <summary>
        /// List of paths to the assembly resolvers in given <see cref="Package"/>.
        /// </summary>
        List<Path> Paths { get; }
    }
}
