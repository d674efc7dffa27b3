/*
 * Contract with one parameterless Solve call returning a sequence of package infos.
 */
namespace ValteMex.Packaging.Core.Dependencies.ORToolsResolution
{
    using System.Collections.Generic;
    using ValteMex.Packaging.Contract;

    public interface IProblemSolver
    {
        IEnumerable<IPackageInfo> Solve();
    }
}
