/*
 * Implements the release-management ILoggerAdapter by passing each call straight to a
 * ValteMex.Logging.Log instance created in the constructor.
 */
using ValteMex.Logging;
using ValteMex.ReleaseManagement.Model.Services;

namespace ValteMex.Administration.Utils.Logger
{
    /// <summary>
    /// Forwards the four basic levels to ValteMex.Logging.Log.
    /// </summary>
    public class LoggerAdapter : ILoggerAdapter
    {
        private readonly Log log;

        /// <summary>
        /// The parameterless form names the log after this class's namespace, while the Type
        /// overload names it after the given type.
        /// </summary>
        public LoggerAdapter()
        {
            this.log = new Log(this.GetType().Namespace);
        }

        public LoggerAdapter(global::System.Type type)
        {
            this.log = new Log(type);
        }

        public void Debug(string message)
        {
            this.log.Debug(message);
        }

        public void Info(string message)
        {
            this.log.Info(message);
        }

        public void Warn(string message)
        {
            this.log.Warn(message);
        }

        public void Error(string message)
        {
            this.log.Error(message);
        }
    }
}
