using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.PostActions.MenuItems
{
	/// <summary>
	/// The menu items the installed packages ask for.
	/// </summary>
	public interface IPreparedMenuItemsTaskManager
	{
		IEnumerable<IPreparedTask> GetAllPreparedTasks();
	}
}
