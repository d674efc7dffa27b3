using System.Collections.Generic;
using ValteMex.Diagnostics.Extensions;
using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diagnostics
{
    /// <summary>
    /// A task group built in code rather than read from a diagnostics file.
    /// </summary>
    internal class BasicTaskGroup : ITaskGroup
    {
        public BasicTaskGroup(string description, List<ITask> tasks)
        {
            Description = description;
            Tasks = tasks;
        }

        public string Description { get; }

        public List<ITask> Tasks { get; }
    }
}
