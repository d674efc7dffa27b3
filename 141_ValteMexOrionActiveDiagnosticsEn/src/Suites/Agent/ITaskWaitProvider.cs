/*
 * Abstracts a timed wait on a task and returns whether the task finished in time.
 */
using System;
using System.Threading.Tasks;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Agent
{
    internal interface ITaskWaitProvider
    {
        bool Wait(Task task, TimeSpan waitTime);
    }
}
