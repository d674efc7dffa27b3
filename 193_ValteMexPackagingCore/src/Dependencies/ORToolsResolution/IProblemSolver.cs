namespace ValteMex.Packaging.Core.Dependencies.ORToolsResolution
{
    /// <summary>
    /// Solves a dependency problem and returns the packages in the solution.
    /// </summary>
    public interface IProblemSolver
    {
        IEnumerable<IPackageInfo> Solve();
    }
}
