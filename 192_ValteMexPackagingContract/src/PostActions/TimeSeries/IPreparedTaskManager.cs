/*
 * Source of pending time-series tasks, each of which can be passed to AddTask for committing.
 */
using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.PostActions.TimeSeries
{
	public interface IPreparedTaskManager
	{
		IEnumerable<IPreparedTask> GetAllPreparedTasks();
	}
}
