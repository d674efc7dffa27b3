/*
 * Abstracts capturing a command's standard output, building start info for a cmd command, and
 * creating process wrappers.
 */
using System.Diagnostics;
using ValteMex.Administration.Utils.System;

namespace ValteMex.Administration.Utils
{
    public interface IProcessProvider
    {
        string GetProcessStdOutput(ProcessStartInfo startInfo);
        ProcessStartInfo GetProcessStartInfoForCmdCommand(string command);
        IProcess CreateProcess();
    }
}
