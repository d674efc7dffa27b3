/*
 * Adapts ILogger to a ValteMex.Logging.Log created under the given name. Each level check and each
 * write is passed straight to the matching member of that log, which does all filtering and
 * output.
 */
namespace ValteMex.Net.SNMP
{
	internal class Logger : ILogger
	{
		private readonly ValteMex.Logging.Log _log;
		public Logger(string name)
		{
			_log = new ValteMex.Logging.Log(name);
		}

		public bool IsVerboseEnabled
		{
			get
			{
				return _log.IsVerboseEnabled;
			}
		}

		public bool IsDebugEnabled
		{
			get
			{
				return _log.IsDebugEnabled;
			}
		}

		public bool IsWarnEnabled
		{
			get
			{
				return _log.IsWarnEnabled;
			}
		}

		public bool IsErrorEnabled
		{
			get
			{
				return _log.IsErrorEnabled;
			}
		}

		public bool IsInfoEnabled
		{
			get
			{
				return _log.IsInfoEnabled;
			}
		}

		public void Verbose(string message)
		{
			_log.Verbose(message);
		}

		public void Debug(string message)
		{
			_log.Debug(message);
		}

		public void Warn(string message)
		{
			_log.Warn(message);
		}

		public void Error(string message)
		{
			_log.Error(message);
		}

		public void Info(string message)
		{
			_log.Info(message);
		}
	}
}
