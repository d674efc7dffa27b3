using ValteMex.Logging;


namespace ValteMex.Licensing.Gen4.Analysis
{
    internal abstract class LogBase
    {
        private Log logger;
        protected Log Log { get { return this.logger; } }



        /// <summary>
        /// The logger stays null until InitLog runs, so every Print method fails before then.
        /// </summary>
        public LogBase() { }

        public LogBase(string logName)
        {
            this.InitLog(logName);
        }

        protected void InitLog(string logName)
        {
            this.logger = new Log(logName);
        }

        /// <summary>
        /// Writes "name: value" at info level, using the value's ToString text.
        /// </summary>
        protected void Print(string subTaskName, object value)
        {
            this.logger.InfoFormat("{0}: {1}", subTaskName, value);
        }

        protected void Print(string message)
        {
            this.logger.Info(message);
        }

        /// <summary>
        /// The format and arguments go straight to the logger, so placeholders must match the
        /// argument count.
        /// </summary>
        protected void PrintFormat(string format, params object[] args)
        {
            this.logger.InfoFormat(format, args);
        }
    }
}
