/*
 * Collects time-series tables, each tagged with its package, ahead of a single Commit call.
 */
namespace ValteMex.Packaging.Contract.PostActions.TimeSeries
{
	public interface IMaintenanceManager
	{
		void AddTable(TimeSeriesTable table, PackageID package);

		void Commit();
	}
}
