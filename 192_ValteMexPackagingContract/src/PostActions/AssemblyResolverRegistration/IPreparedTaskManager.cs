using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.PostActions.AssemblyResolverRegistration
{
	/// <summary>
	/// The assembly resolver registrations the installed packages ask for.
	/// </summary>
	public interface IPreparedTaskManager
	{
		IEnumerable<IPreparedTask> GetAllPreparedTasks();
	}
}
