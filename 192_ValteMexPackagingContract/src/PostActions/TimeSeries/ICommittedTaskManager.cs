/*
 * Contract for turning prepared time-series tasks into committed tasks at a given order, listing
 * them and clearing them all.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.PostActions.TimeSeries
{
	public interface ICommittedTaskManager
	{
		IEnumerable<ICommittedTask> GetAllCommittedTasks();

		ICommittedTask AddTask(IPreparedTask task, Int32 order);

		void RemoveAllCommittedTasks();
	}
}
