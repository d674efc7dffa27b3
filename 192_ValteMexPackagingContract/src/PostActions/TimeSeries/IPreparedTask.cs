/*
 * Time-series task ready to commit: its package and a replaceable list of tables.
 */
using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.PostActions.TimeSeries
{
	public interface IPreparedTask
	{
		PackageID Package { get; }

		List<TimeSeriesTable> Tables { get; set; }
	}
}
