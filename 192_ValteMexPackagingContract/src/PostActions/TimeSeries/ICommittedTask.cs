using System;
using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.PostActions.TimeSeries
{
	/// <summary>
	/// A time-series task already applied, keyed by ID, with the tables it created and its ordering.
	/// </summary>
	public interface ICommittedTask
	{
		Guid ID { get; }

		PackageID Package { get; }

		Int32 Order { get; }

		IEnumerable<string> TableNames { get; }
	}
}
