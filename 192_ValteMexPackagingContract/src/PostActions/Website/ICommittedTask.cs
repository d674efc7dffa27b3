/*
 * Committed website task: its ID, package, order, file names and a compiled flag that callers can
 * set.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.PostActions.Website
{
	public interface ICommittedTask
	{
		Guid ID { get; }

		PackageID Package { get; }

		Boolean Compiled { get; set; }

		Int32 Order { get; }

		IEnumerable<string> Files { get; }
	}
}
