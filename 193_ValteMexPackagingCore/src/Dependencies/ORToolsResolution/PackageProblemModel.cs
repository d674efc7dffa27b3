using System.Collections.Generic;
using System.Linq;
using Google.OrTools.ConstraintSolver;
using ValteMex.Logging;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core.Dependencies.ORToolsResolution
{
   /// <summary>
   /// The constraint model both solver variants build: one variable per package row, 0 for "not
   /// installed" and V + 1 for version column V. The roots must be installed in their ranges, the
   /// conflicts must not be, each chosen version brings its requirements and conflicts, and the
   /// cost keeps installed packages where they are and picks the newest version of a new one.
   /// </summary>
   internal static class PackageProblemModel
   {
      private static readonly Log Log = new Log();

      public static IEnumerable<IPackageInfo> Solve(Solver solver, PackageMatrix matrix, IPackageSpec[] roots, IPackageSpec[] conflicts,
         int optimalPackageWeight, int weightStep, IComparer<IPackageInfo> comparer)
      {
         int rows = matrix.PackagesIDs.Length;
         var choices = new IntVar[rows];
         var costs = new IntVar[rows];
         for (int p = 0; p < rows; p++)
         {
            int versions = matrix.AvailablePackages[p].Length;
            choices[p] = solver.MakeIntVar(0, versions, matrix.PackagesIDs[p].Value);
            costs[p] = solver.MakeElement(Weights(versions, matrix.InstalledPackages[p], optimalPackageWeight, weightStep), choices[p]).Var();
         }

         foreach (var root in roots)
         {
            var range = matrix.IntervalOf(root.PackageId, root.VersionInterval);
            if (range == PackageMatrix.CoordInterval.Empty)
            {
               Log.WarnFormat("No available package matches root {0}", root);
               throw new OptimalSolutionNotFoundException();
            }

            solver.Add(solver.MakeBetweenCt(choices[range.Start.P], range.Start.V + 1, range.End.V + 1));
         }

         foreach (var conflict in conflicts)
         {
            var range = matrix.IntervalOf(conflict.PackageId, conflict.VersionInterval);
            if (range != PackageMatrix.CoordInterval.Empty)
            {
               solver.Add(solver.MakeNotBetweenCt(choices[range.Start.P], range.Start.V + 1, range.End.V + 1));
            }
         }

         for (int p = 0; p < rows; p++)
         {
            for (int v = 0; v < matrix.AvailablePackages[p].Length; v++)
            {
               var package = matrix.AvailablePackages[p][v];
               if (package.Constraints == null)
               {
                  continue;
               }

               IntVar chosen = solver.MakeIsEqualCstVar(choices[p], v + 1);
               foreach (var constraint in package.Constraints)
               {
                  foreach (var required in constraint.RequiredPackages)
                  {
                     var range = matrix.IntervalOf(required.PackageId, required.VersionInterval);
                     if (range == PackageMatrix.CoordInterval.Empty)
                     {
                        // Nothing available meets the requirement, so this version cannot be chosen.
                        solver.Add(solver.MakeNonEquality(choices[p], v + 1));
                        continue;
                     }

                     IntVar met = solver.MakeIsBetweenVar(choices[range.Start.P], range.Start.V + 1, range.End.V + 1);
                     solver.Add(solver.MakeLessOrEqual(chosen, met));
                  }

                  foreach (var conflicted in constraint.ConflictedPackages)
                  {
                     var range = matrix.IntervalOf(conflicted.PackageId, conflicted.VersionInterval);
                     if (range != PackageMatrix.CoordInterval.Empty)
                     {
                        IntVar hit = solver.MakeIsBetweenVar(choices[range.Start.P], range.Start.V + 1, range.End.V + 1);
                        solver.Add(solver.MakeLessOrEqual(solver.MakeSum(chosen, hit), 1));
                     }
                  }
               }
            }
         }

         IntVar totalCost = solver.MakeSum(costs).Var();
         OptimizeVar objective = solver.MakeMinimize(totalCost, 1);
         DecisionBuilder phase = solver.MakePhase(choices, Solver.CHOOSE_FIRST_UNBOUND, Solver.ASSIGN_MIN_VALUE);

         long[] best = null;
         solver.NewSearch(phase, objective);
         try
         {
            // Each solution found costs less than the one before, so the last one is the optimum.
            while (solver.NextSolution())
            {
               best = choices.Select(choice => choice.Value()).ToArray();
               Log.DebugFormat("Solution with cost {0}", totalCost.Value());
            }
         }
         finally
         {
            solver.EndSearch();
         }

         if (best == null)
         {
            throw new OptimalSolutionNotFoundException();
         }

         return Enumerable.Range(0, rows)
            .Where(p => best[p] > 0)
            .Select(p => matrix.AvailablePackages[p][best[p] - 1])
            .OrderBy(package => package, comparer)
            .ToArray();
      }

      /// <summary>
      /// Weight of "not installed" first, then of each version column. An installed package weighs
      /// least where it is and most when removed; a package not installed weighs nothing when left
      /// out and least at its newest version.
      /// </summary>
      private static long[] Weights(int versions, int installed, int optimalPackageWeight, int weightStep)
      {
         if (versions == 0)
         {
            return new long[] { 0 };
         }

         int preferred = installed >= 0 ? installed : versions - 1;
         long notInstalled = installed >= 0 ? 2L * (versions + 1) * weightStep : 0;
         return new[] { notInstalled }
            .Concat(Utils.GenerateWeights(versions, preferred, optimalPackageWeight, weightStep).Select(weight => (long)weight))
            .ToArray();
      }
   }
}
