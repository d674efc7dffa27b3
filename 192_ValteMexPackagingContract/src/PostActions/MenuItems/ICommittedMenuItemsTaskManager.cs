using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.PostActions.MenuItems
{
	/// <summary>
	/// Record of the menu items created.
	/// </summary>
	public interface ICommittedMenuItemsTaskManager
	{
		IEnumerable<ICommittedMenuItemsTask> GetAllCommittedTasks();

		ICommittedMenuItemsTask AddTask(IPreparedTask task, int order);

		void RemoveAllCommittedTasks();
	}
}
