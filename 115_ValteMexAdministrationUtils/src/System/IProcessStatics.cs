using System;
using System.Collections.Generic;

namespace ValteMex.Administration.Utils.System
{
    public interface IProcessStatics
    {
        IProcess GetProcessById(int processId);

        /// <summary>
        /// Returns list of child processes.
        /// </summary>
        /// <param name="pid">The process id</param>
        /// <returns></returns>
        IEnumerable<int> GetChildrenProcessPid(int pid);

        IEnumerable<ProcessInfo> GetChildProcesses(int pid);

        bool IsProcessRunning(int pid);

        IProcess[] GetProcesses();
        
        /// <summary>
        /// Enter debug mode
        /// </summary>
        void EnterDebugMode();

        void LeaveDebugMode();

        DateTime GetCurrentProcessStartTimeUtc();

        IEnumerable<IProcess> GetProcessesByName(string name);

        /// <summary>
        /// Ends every process with that name, not only one.
        /// </summary>
        void KillProcessByName(string processName);
    }
}
