/*
 * Holds the required and conflicting package specs as fixed arrays taken at construction; ToString
 * reports only their counts.
 */
namespace ValteMex.Packaging.Core
{
    using System.Collections.Generic;
    using System.Linq;

    using ValteMex.Packaging.Contract;

    public sealed class Constraints : IConstraints
    {
	    public IEnumerable<IPackageSpec> RequiredPackages { get; private set; }

	    public IEnumerable<IPackageSpec> ConflictedPackages { get; private set; }

        /// <summary>
        /// ToArray runs lazy sequences once and snapshots them, so later changes to the sources
        /// have no effect. Null arguments throw ArgumentNullException.
        /// </summary>
        public Constraints(IEnumerable<IPackageSpec> required, IEnumerable<IPackageSpec> conflicts)
	    {
		    this.RequiredPackages = required.ToArray();
		    this.ConflictedPackages = conflicts.ToArray();
	    }

	    public override string ToString()
	    {
		    return $"Requires: {this.RequiredPackages.Count()} Conflicts: {this.ConflictedPackages.Count()}";
	    }
    }
}
