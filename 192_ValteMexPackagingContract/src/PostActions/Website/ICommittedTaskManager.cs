/*
 * Website counterpart of the time-series manager, which turns prepared tasks into committed ones
 * at a given order.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.PostActions.Website
{
	public interface ICommittedTaskManager
	{
		IEnumerable<ICommittedTask> GetAllCommittedTasks();

		ICommittedTask AddTask(IPreparedTask task, Int32 order);

		void RemoveAllCommittedTasks();
	}
}
