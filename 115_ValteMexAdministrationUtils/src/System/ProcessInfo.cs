/*
 * Plain holder for a process's name and id, filled from Win32_Process query rows.
 */
using System.Management;

namespace ValteMex.Administration.Utils.System
{
    public class ProcessInfo
	{
        public string Name { get; set; }
        public int ProcessId { get; set; }
	}
}
