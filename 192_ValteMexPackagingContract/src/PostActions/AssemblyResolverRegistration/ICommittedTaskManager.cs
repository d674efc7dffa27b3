using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.PostActions.AssemblyResolverRegistration
{
	/// <summary>
	/// Record of the assembly resolver registrations applied.
	/// </summary>
	public interface ICommittedTaskManager
	{
		IEnumerable<ICommittedTask> GetAllCommittedTasks();

		ICommittedTask AddTask(IPreparedTask task, int order);

		void RemoveAllCommittedTasks();
	}
}
