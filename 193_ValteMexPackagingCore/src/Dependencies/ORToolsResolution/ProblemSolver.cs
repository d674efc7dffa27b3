/*
 * Picks ProblemSolver64 or ProblemSolver86 by whether the process is 64-bit, passes the matrix,
 * roots and conflicts through unchanged, and forwards Solve to the chosen one, which does all the
 * argument checks.
 */
using System;
using System.Collections.Generic;
using Google.OrTools.ConstraintSolver;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core.Dependencies.ORToolsResolution
{
   public class ProblemSolver
   {
      private IProblemSolver problemSolver;

      public ProblemSolver(PackageMatrix matrix, IEnumerable<IPackageSpec> roots, IEnumerable<IPackageSpec> conflicts)
      {
         if (Environment.Is64BitProcess)
         {
            problemSolver = new ProblemSolver64(matrix, roots, conflicts);
         }
         else
         {
            problemSolver = new ProblemSolver86(matrix, roots, conflicts);
         }
      }

      public IEnumerable<IPackageInfo> Solve()
      {
         return problemSolver.Solve();
      }
   }
}
