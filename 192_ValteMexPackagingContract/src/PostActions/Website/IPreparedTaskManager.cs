/*
 * Source of pending website tasks, each of which can be passed to AddTask for committing.
 */
using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.PostActions.Website
{
	public interface IPreparedTaskManager
	{
		IEnumerable<IPreparedTask> GetAllPreparedTasks();
	}
}
