/*
 * Implements the timed wait with Task.Wait, which returns false on timeout and throws if the task
 * faulted or was canceled.
 */
using System;
using System.Threading.Tasks;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Agent
{
    internal class TaskWaitProvider
        :
        ITaskWaitProvider
    {
        public bool Wait(Task task, TimeSpan waitTime)
        {
            return task.Wait(waitTime);
        }
    }
}
