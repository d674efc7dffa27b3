namespace ValteMex.ReleaseManagement.Model.Services
{
    /// <summary>
    /// Four severity levels, each taking an already-formatted message. There is no overload for
    /// exceptions or format arguments.
    /// </summary>
    public interface ILoggerAdapter
    {
        /// <summary>
        /// Writes debug log
        /// </summary>
        /// <param name="message">Message</param>
        void Debug(string message);

        /// <summary>
        /// Writes information log
        /// </summary>
        /// <param name="message">Message</param>
        void Info(string message);

        /// <summary>
        /// Writes warn log
        /// </summary>
        /// <param name="message">Message</param>
        void Warn(string message);

        /// <summary>
        /// Writes error log
        /// </summary>
        /// <param name="message">Message</param>
        void Error(string message);
    }
}
