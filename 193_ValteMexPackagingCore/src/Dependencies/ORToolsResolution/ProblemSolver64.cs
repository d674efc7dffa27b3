/*
 * Holds the inputs for a package resolution run on a Google OR-Tools constraint solver. The short
 * constructor creates a Solver named PackageResolution and chains to the full one. The full
 * constructor rejects a null solver, matrix, roots or conflicts, rejects a matrix missing any of
 * its three arrays, and stores roots and conflicts as arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.OrTools.ConstraintSolver;
using ValteMex.Logging;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core.Dependencies.ORToolsResolution
{
   internal partial class ProblemSolver64 : IProblemSolver
   {
      private const int OPTIMAL_PACKAGE_WEIGHT = 1;

      private const int WEIGHT_STEP = 10;

      private PackageMatrix matrix;
      private IPackageSpec[] roots;
      private IPackageSpec[] conflicts;

      public ProblemSolver64(PackageMatrix matrix,
         IEnumerable<IPackageSpec> roots,
         IEnumerable<IPackageSpec> conflicts)
         : this(new Solver("PackageResolution"), matrix, roots, conflicts)
      {
      }

      public ProblemSolver64(Solver solver,
                          PackageMatrix matrix,
         IEnumerable<IPackageSpec> roots,
         IEnumerable<IPackageSpec> conflicts)
      {
         if (solver == null)
         {
            throw new ArgumentNullException("solver");
         }

         if (matrix == null)
         {
            throw new ArgumentNullException("matrix");
         }

         // Missing matrix arrays raise ArgumentOutOfRangeException rather than
         // ArgumentNullException.
         if (matrix.AvailablePackages == null ||
            matrix.InstalledPackages == null ||
             matrix.PackagesIDs == null)
         {
            throw new ArgumentOutOfRangeException("matrix");
         }

         if (roots == null)
         {
            throw new ArgumentNullException("roots");
         }

         if (conflicts == null)
         {
            throw new ArgumentNullException("conflicts");
         }

         this.solver = solver;
         this.matrix = matrix;
         // ToArray evaluates the sequences once here, so later changes to the caller's collections
         // do not reach the solver.
         this.roots = roots.ToArray();
         this.conflicts = conflicts.ToArray();
      }

      private static PackageInfoComparer Comparer = new PackageInfoComparer();
   }
}
