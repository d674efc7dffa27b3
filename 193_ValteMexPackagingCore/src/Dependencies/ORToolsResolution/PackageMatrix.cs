/*
 * Lays packages out as a matrix with one row per package ID in ascending ID order and one column
 * per available version in ascending version order, plus an installed column per row or -1. Create
 * builds it from the available and installed lists. IntervalOf maps a version range onto a run of
 * columns in one row by binary search. GetChanges compares two matrices row by row, and the
 * enumerators walk the installed cells to list packages, conflicts and dependency relations. The
 * row-indexed methods read the three arrays at the same index, so those arrays must share one
 * length and order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core.Dependencies.ORToolsResolution
{
   public class PackageMatrix : IPackageSet
   {
      private static Log Log = new Log();

      /// <summary>
      /// A cell address in which P is the row (package) index and V is the column (version) index;
      /// Empty, (-1,-1), marks no cell.
      /// </summary>
      public struct Coord : IEquatable<Coord>
      {
         public static readonly Coord Empty = new Coord(-1, -1);

         public readonly int P;
         public readonly int V;

         public Coord(int p, int v)
         {
            this.P = p;
            this.V = v;
         }

         public bool Equals(Coord other)
         {
            return P == other.P && V == other.V;
         }

         public static bool operator ==(Coord x, Coord y)
         {
            return x.Equals(y);
         }

         public static bool operator !=(Coord x, Coord y)
         {
            return !x.Equals(y);
         }

         public override string ToString()
         {
            return string.Format("({0},{1})", P, V);
         }

         public override int GetHashCode()
         {
            // Example: Coord(2,3) hashes to ((13*7+2)*7)+3 = 654; unchecked lets large indexes
            // wrap instead of throwing.
            unchecked
            {
               int result = 13;

               result = (result * 7) + P.GetHashCode();
               result = (result * 7) + V.GetHashCode();

               return result;
            }
         }

         public override bool Equals(object obj)
         {
            if (obj is Coord)
            {
               return this.Equals((Coord) obj);
            }

            return base.Equals(obj);
         }
      }

      /// <summary>
      /// Inclusive interval, [start, end]
      /// </summary>
      public struct CoordInterval : IEquatable<CoordInterval>
      {
         /// <summary>
         /// Empty passes the constructor checks because both of its ends share row -1 and column
         /// -1.
         /// </summary>
         public static readonly CoordInterval Empty = new CoordInterval(Coord.Empty, Coord.Empty);

         public readonly Coord Start;
         public readonly Coord End;

         /// <summary>
         /// Both ends must lie in one row and Start.V must not exceed End.V; a single-cell interval
         /// has Start equal to End.
         /// </summary>
         public CoordInterval(Coord start, Coord end)
         {
            if (start.P != end.P)
            {
               throw new ArgumentOutOfRangeException("end");
            }

            if (start.V > end.V)
            {
               throw new ArgumentOutOfRangeException("end");
            }

            this.Start = start;
            this.End = end;
         }

         public override bool Equals(object obj)
         {
            if (obj is CoordInterval)
            {
               return Equals((CoordInterval) obj);
            }

            return base.Equals(obj);
         }

         public static bool operator ==(CoordInterval x, CoordInterval y)
         {
            return x.Equals(y);
         }

         public static bool operator !=(CoordInterval x, CoordInterval y)
         {
            return !x.Equals(y);
         }

         public override string ToString()
         {
            return string.Format("{{{0},{1}}}", this.Start, this.End);
         }

         public override int GetHashCode()
         {
            unchecked
            {
               int result = 13;

               result = (result * 7) + Start.GetHashCode();
               result = (result * 7) + End.GetHashCode();

               return result;
            }
         }

         public bool Equals(CoordInterval other)
         {
            return End == other.End && Start == other.Start;
         }
      }

      private static PackageInfoComparer Comparer = new PackageInfoComparer();

      /// <summary>
      /// Sorted ascending by Create; IntervalOf(PackageID, ...) binary-searches this array and
      /// relies on that order.
      /// </summary>
      public PackageID[] PackagesIDs { get; set; }
      /// <summary>
      /// AvailablePackages[p] holds every version of PackagesIDs[p], sorted ascending by version.
      /// </summary>
      public IPackageInfo[][] AvailablePackages { get; set; }
      /// <summary>
      /// InstalledPackages[p] is the column of the installed version in row p, or -1 when none is
      /// installed.
      /// </summary>
      public int[] InstalledPackages { get; set; }

      public static PackageMatrix Create(IEnumerable<IPackageInfo> packages,
                                         IEnumerable<IPackageInfo> installedPackages)
      {
         System.Collections.Generic.List<PackageID> ids = new List<PackageID>();
         List<IPackageInfo[]> availablePackages = new List<IPackageInfo[]>();
         List<int> installedPackageVersions = new List<int>();

         // ToDictionary throws ArgumentException if installedPackages lists the same package ID
         // twice; an installed package whose ID has no available versions gets no row.
         var installedPackagesLookup = installedPackages.ToDictionary(p => p.PackageId.Value, p => p.Version);

         foreach (var packageGroup in packages.GroupBy(p => p.PackageId).OrderBy(g => g.Key))
         {
            ids.Add(packageGroup.Key);
            IPackageInfo[] sortedPackages = packageGroup.OrderBy(p => p.Version).ToArray();
            availablePackages.Add(sortedPackages);

            Version installedVersion;
            // For an ID that is not installed, installedVersion stays null, no column matches and
            // the row records -1; the same happens when the installed version is not among the
            // available ones.
            installedPackagesLookup.TryGetValue(packageGroup.Key.Value, out installedVersion);

            var installedPackageVersion = -1;
            for (var i = 0; i < sortedPackages.Length; i++)
            {
               // Duplicate versions in a row resolve to the first matching column.
               if (sortedPackages[i].Version == installedVersion)
               {
                  installedPackageVersion = i;
                  break;
               }
            }

            installedPackageVersions.Add(installedPackageVersion);
         }

         return new PackageMatrix
                {
                   PackagesIDs = ids.ToArray(),
                   AvailablePackages = availablePackages.ToArray(),
                   InstalledPackages = installedPackageVersions.ToArray()
                };
      }

      /// <summary>
      /// Returns the columns of row packageIDx whose versions fall inside versionInterval, or Empty
      /// when none do. Example with row versions 1.0, 2.0, 3.0 and range [1.5, 2.5]: the start
      /// search misses with insertion point 1, and the end search misses with insertion point 2,
      /// which steps back to 1, giving the single cell for 2.0.
      /// </summary>
      public CoordInterval IntervalOf(int packageIDx, VersionInterval versionInterval)
      {
         if (packageIDx < 0 || packageIDx >= this.PackagesIDs.Length)
         {
            throw new ArgumentOutOfRangeException("packageIDx");
         }

         if (PackagesIDs == null || AvailablePackages == null)
         {
            return CoordInterval.Empty;
         }

         var packageId = PackagesIDs[packageIDx];

         // A null start version searches from 0.0, so the range opens at the first column; the
         // search only works if Comparer orders PackageInfo the same way Create sorted the row.
         var searchPackage = new PackageInfo(packageId,
                                             versionInterval.StartVersion ?? new Version(0, 0),
                                             Enumerable.Empty<IConstraints>());

         // inclusive start 
         int start = Array.BinarySearch(AvailablePackages[packageIDx], searchPackage, Comparer);
         // BinarySearch gives the matching index, or the complement of the insertion point, which
         // is the index of the first larger version; a matched start moves one column right when
         // the start is excluded.
         if (start >= 0)
         {
            if (!versionInterval.StartIncluded)
            {
               start++;
            }
         }
         else
         {
            start = ~start;
         }

         // A start at or past the row length means every available version lies below the range.
         if (start < 0 || start >= AvailablePackages[packageIDx].Length)
         {
            return CoordInterval.Empty;
         }

         // inclusive end
         searchPackage = new PackageInfo(packageId, versionInterval.EndVersion ?? new Version(int.MaxValue, int.MaxValue), Enumerable.Empty<IConstraints>());
         // A null end version searches with int.MaxValue parts, which lands past the last column.
         int end = Array.BinarySearch(AvailablePackages[packageIDx], searchPackage, Comparer);
         if (end < 0)
         {
            end = ~end;
            // Insertion point 0 means every available version lies above the range end.
            if (end == 0)
            {
               return CoordInterval.Empty;
            }

            // When the end lies past every version, the last column becomes the end.
            if (end >= AvailablePackages[packageIDx].Length)
            {
               end = AvailablePackages[packageIDx].Length - 1;
            }
            else
            {
               // The insertion point is the first version above the end, so step back one column.
               // This applies whether the bound is inclusive or not.
               end--;
            }
         }
         else if (!versionInterval.EndIncluded)
         {
            // An exact match on an excluded end drops back to the previous column.
            end--;
         }

         // The range can still come out with end < start, for example when an exclusive start hits
         // the last column. This method then returns Empty.
         if (end < 0 || end >= AvailablePackages[packageIDx].Length || end < start)
         {
            return CoordInterval.Empty;
         }

         return new CoordInterval(new Coord(packageIDx, start), new Coord(packageIDx, end));
      }

      /// <summary>
      /// Finds the row by binary search over the sorted PackagesIDs and then delegates; an ID with
      /// no row gives Empty.
      /// </summary>
      public CoordInterval IntervalOf(PackageID packageId, VersionInterval versionInterval)
      {
         new PackageInfo(packageId, versionInterval.StartVersion ?? new Version(0, 0), Enumerable.Empty<IConstraints>());
         int index = Array.BinarySearch(PackagesIDs, packageId);
         if (index < 0 || index >= PackagesIDs.Length)
         {
            return CoordInterval.Empty;
         }

         return IntervalOf(index, versionInterval);
      }

      /// <summary>
      /// Treats other as the current state and this as the target, so a package installed only in
      /// other is uninstalled and one installed only in this is installed. Both matrices must have
      /// the same rows in the same order, since row i of one is read against row i of the other.
      /// Rows installed in neither matrix fall through every branch and appear in no list.
      /// </summary>
      public PackageSetChanges GetChanges(PackageMatrix other)
      {
         List<IPackageIdentifier> toUninstall = new List<IPackageIdentifier>();
         List<IPackageIdentifier> toInstall = new List<IPackageIdentifier>();
         List<IPackageIdentifier> withoutChange = new List<IPackageIdentifier>();
         List<Tuple<IPackageIdentifier, IPackageIdentifier>> toUpgrade = new List<Tuple<IPackageIdentifier, IPackageIdentifier>>();
         List<Tuple<IPackageIdentifier, IPackageIdentifier>> toDowngrade = new List<Tuple<IPackageIdentifier, IPackageIdentifier>>();

         foreach (var i in Enumerable.Range(0, other.AvailablePackages.Length))
         {
            if (this.InstalledPackages[i] < 0 && other.InstalledPackages[i] >= 0)
            {
               toUninstall.Add(other.AvailablePackages[i][other.InstalledPackages[i]]);
            }
            else if (other.InstalledPackages[i] < 0 && this.InstalledPackages[i] >= 0)
            {
               toInstall.Add(this.AvailablePackages[i][this.InstalledPackages[i]]);
            }
            else if (other.InstalledPackages[i] >= 0 && other.InstalledPackages[i] == this.InstalledPackages[i])
            {
               withoutChange.Add(this.AvailablePackages[i][this.InstalledPackages[i]]);
            }
            else if(this.InstalledPackages[i] >= 0 && other.InstalledPackages[i] > this.InstalledPackages[i])
            {
               toDowngrade.Add(new Tuple<IPackageIdentifier, IPackageIdentifier>( this.AvailablePackages[i][this.InstalledPackages[i]], other.AvailablePackages[i][other.InstalledPackages[i]] ));
            }
            else if (other.InstalledPackages[i] >= 0 && other.InstalledPackages[i] < this.InstalledPackages[i])
            {
               toUpgrade.Add(new Tuple<IPackageIdentifier, IPackageIdentifier>(this.AvailablePackages[i][this.InstalledPackages[i]], other.AvailablePackages[i][other.InstalledPackages[i]]));
            }
         }

         return new PackageSetChanges()
                {
                   PackageSet = this,
                   ToDowngrade = toDowngrade,
                   ToInstall = toInstall,
                   ToUninstall = toUninstall,
                   ToUpgrade = toUpgrade,
                   WithoutChange = withoutChange
                };
      }

      /// <summary>
      /// Lazily yields the installed package of each row in row order, skipping rows at -1; nothing
      /// is yielded when either array is null.
      /// </summary>
      public IEnumerable<IPackageIdentifier> GetPackages()
      {
         if (AvailablePackages != null && InstalledPackages != null)
         {
            foreach (var i in Enumerable.Range(0, AvailablePackages.Length))
            {
               var packageInfos = AvailablePackages[i];
               if (InstalledPackages[i] < 0)
               {
                  continue;
               }

               yield return packageInfos[InstalledPackages[i]];
            }
         }
      }

      /// <summary>
      /// Flattens the conflicted specs of every installed package's constraints; a spec can appear
      /// more than once, and ToString removes repeats with Distinct.
      /// </summary>
      private IEnumerable<IPackageSpec> GetConflicts()
      {
         if (AvailablePackages != null && InstalledPackages != null)
         {
            foreach (var i in Enumerable.Range(0, AvailablePackages.Length))
            {
               var packages = AvailablePackages[i];
               if (this.InstalledPackages[i] < 0)
               {
                  continue;
               }

               var constraints = packages[this.InstalledPackages[i]].Constraints;
               if (constraints != null)
               {
                  foreach (var constraint in constraints)
                  {
                     foreach (var conflict in constraint.ConflictedPackages)
                     {
                        yield return conflict;
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Lazily yields one relation from each installed package to the installed version of each
      /// package it requires. Because this is an iterator, the exceptions below are thrown only
      /// when enumeration reaches the failing requirement, not when the method is called.
      /// </summary>
      public IEnumerable<IPackageRelation> GetPackageRelations()
      {
         if (AvailablePackages != null && InstalledPackages != null)
         {
            foreach(var i in Enumerable.Range(0, AvailablePackages.Length))
            {
               var packages = AvailablePackages[i];
               if (InstalledPackages[i] < 0)
               {
                  continue;
               }

               var package = packages[InstalledPackages[i]];
               if (package.Constraints != null)
               {
                  foreach (var constraint in package.Constraints)
                  {
                     foreach (var required in constraint.RequiredPackages)
                     {
                        // Empty here means the required ID has no row or no available version
                        // falls inside the required range.
                        var requiredPackageRange = this.IntervalOf(required.PackageId, required.VersionInterval);

                        if (requiredPackageRange == CoordInterval.Empty)
                        {
                           Log.WarnFormat("Unable to resolve required package {0}", required);
                           throw new InvalidOperationException(string.Format(
                              "Unable to resolve required package {0}", required));
                        }

                        // Only the row of the range is used, so the relation points to whatever
                        // version is installed in that row, and the method throws if nothing is
                        // installed there.
                        var requiredPackageVersions = AvailablePackages[requiredPackageRange.Start.P];
                        var installedVersionIndex = InstalledPackages[requiredPackageRange.Start.P];
                        if (installedVersionIndex < 0 || installedVersionIndex >= requiredPackageVersions.Length)
                        {
                           Log.WarnFormat("Unable to resolve required package {0} with version range location {1}", required, requiredPackageRange);
                           throw new InvalidOperationException(string.Format(
                              "Unable to resolve required package {0} with version range location {1}", required, requiredPackageRange));
                        }

                        yield return new PackageRelation(package, requiredPackageVersions[installedVersionIndex]);
                     }
                  }
               }
            }
         }
      }

      public override string ToString()
      {
         // Both counts enumerate the matrix afresh on each call.
         return $"Packages: {GetPackages().Count()}, Conflicts: {GetConflicts().Distinct().Count()}";
      }
   }
}
