namespace ValteMex.Packaging.Contract.PostActions.AssemblyResolverRegistration
{
    using System.Collections.Generic;

    /// <summary>
    /// Registers and removes assembly resolver files for a set of paths.
    /// </summary>
    public interface IAssemblyResolverRegistrationExecutor
    {
        /// <summary>
        /// Removes assembly resolver registration for given paths from environment.
        /// </summary>
        /// <param name="paths">List of paths to assembly resolver files.</param>
        void Remove(IEnumerable<Path> paths);

        /// <summary>
        /// Registers assembly resolution for paths specified in parameter.
        /// </summary>
        /// <param name="paths">List of paths to assembly resolver files.</param>
        void Register(IEnumerable<Path> paths);
    }
}
