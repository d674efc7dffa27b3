using ValteMex.Administration.Contract.Logger;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    /// <summary>
    /// Gives the path of the log file that an installer run writes.
    /// </summary>
    public interface ILogFilePathProvider
    {
        string GetPath(ILogger log, string installerPath);
    }
}
