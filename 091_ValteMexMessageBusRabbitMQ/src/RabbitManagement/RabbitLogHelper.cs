using System;
using System.IO.Abstractions;
using System.ServiceProcess;
using ValteMex.Logging;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    /// <summary>
    /// Provides tools to detect problems during RabbitMQ startup process by analysing RabbitMQ's own
    /// log files.
    /// </summary>
    /// <remarks>
    /// <para>This class only knows about current-hostname-specific RabbitMQ logs in a folder.</para> 
    /// </remarks>
    internal class RabbitLogHelper
    {
        /// <summary>
        /// Prepares an instance of <see cref="RabbitLogHelper"/>.
        /// </summary>
        /// <param name="logDir">Path to folder containing logs.</param>
        public RabbitLogHelper(string logDir, RabbitCommandFactory commandFactory, IFileSystem fileSystem,
            IEnvironmentHelper environmentHelper, IFileHelper fileHelper)
        {
            _logDir = logDir ?? throw new ArgumentNullException(nameof(logDir));
            _commandFactory = commandFactory ?? throw new ArgumentNullException(nameof(commandFactory));
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
            _environmentHelper = environmentHelper ?? throw new ArgumentNullException(nameof(environmentHelper));
            _fileHelper = fileHelper ?? throw new ArgumentNullException(nameof(fileHelper));
        }

        private static readonly Log Log = new Log();

        private readonly string _logDir;
        private readonly RabbitCommandFactory _commandFactory;
        private readonly IFileSystem _fileSystem;
        private readonly IEnvironmentHelper _environmentHelper;
        private readonly IFileHelper _fileHelper;

        /// <summary>
        /// Tries to read the contents of rabbitmq log files.
        /// </summary>
        /// <param name="logTail">
        /// Reads the tail of the log (the most recent 4096 units of the file).
        /// </param>
        /// <remarks>
        /// The log files checked by this method are only those targetting the current node.
        /// </remarks>
        public bool TryToReadRabbitLogTail(out string logTail)
        {
            // The file name uses the hostname as returned, not upper-cased, so it relies on the
            // file system ignoring case to find the log of a node named with an upper-case
            // hostname.
            string logFile = System.IO.Path.Combine(_logDir, $"rabbit@{_environmentHelper.Hostname}.log");

            try
            {
                // 4096 is passed as the tail size to the file helper; any read failure is logged
                // and reported as false with a null tail instead of throwing.
                logTail = _fileHelper.ReadFileTail(logFile, 4096);
                return true;
            }
            catch (Exception e)
            {
                Log.WarnFormat("Could not read RabbitMQ log file at {0}. Exception: {1}", logFile, e);
                logTail = null;
                return false;
            }
        }
    }
}
