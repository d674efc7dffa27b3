namespace ValteMex.Administration.Utils.Helpers
{
    /// <summary>
    /// Helper class for setting log Levels
    /// </summary>
    public interface ILogLevelSetter
    {
        /// <summary>
        /// Sets the Log Level
        /// </summary>
        /// <param name="logLevelOption">LogLevel for logger</param>
        void SetLogLevel(string logLevelOption);
    }
}
