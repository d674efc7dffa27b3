using System.Collections.Generic;
using Google.OrTools.ConstraintSolver;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core.Dependencies.ORToolsResolution
{
   internal partial class ProblemSolver64
   {
      private Solver solver;

      public IEnumerable<IPackageInfo> Solve()
      {
         return PackageProblemModel.Solve(solver, matrix, roots, conflicts, OPTIMAL_PACKAGE_WEIGHT, WEIGHT_STEP, Comparer);
      }
   }
}
