/*
 * Abstracts a process: its id, main module, exit code and start settings, plus kill, start, and
 * synchronous or cancellable asynchronous waits for exit.
 */
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Administration.Utils.System
{
    public interface IProcess
    {
        int Id { get; }
        IProcessModule MainModule { get; }
        int ExitCode { get; }
        ProcessStartInfo StartInfo { get; set; }
        void Kill();
        void Start();
        bool WaitForExit(int milliseconds);
        Task<int> WaitForExitAsync(CancellationToken cancel);
    }
}
