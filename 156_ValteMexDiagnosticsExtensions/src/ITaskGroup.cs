/*
 * Contract for a described group of tasks whose task list is exposed as a mutable List.
 */
using System.Collections.Generic;

using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diagnostics.Extensions
{
	public interface ITaskGroup
	{
		string Description { get; }
		List<ITask> Tasks { get; }
	}
}
