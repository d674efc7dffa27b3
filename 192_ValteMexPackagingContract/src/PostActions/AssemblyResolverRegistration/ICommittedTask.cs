using System;
using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.PostActions.AssemblyResolverRegistration
{
	/// <summary>
	/// Assembly resolver paths already registered for a package, with the order they were added in.
	/// </summary>
	public interface ICommittedTask
	{
		Guid Id { get; }

		PackageID Package { get; }

		int Order { get; }

		IEnumerable<Path> Paths { get; }
	}
}
