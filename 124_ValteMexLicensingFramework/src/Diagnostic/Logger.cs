using System;
using System.IO;
using ValteMex.Logging;

namespace ValteMex.Licensing.Framework.Diagnostic
{
	/// <summary>
	/// Implementation of the logging strings using Log4Net library.
	/// </summary>
	/// <example>
    /// ValteMex.Licensing.Framework.Diagnostic.Logger.Log.Info("some message");
	/// </example>
	public static class Logger
	{
		/// <summary>
		/// Logger object to be used on the caller side
		/// </summary>
		internal static Log Log
        {
			get
			{
				// The lock keeps the initialized check and Initialize() together, so
				// initialization runs once.
				lock (syncRoot)
				{
					if (!initialized)
					{
						Initialize();
					}
					return log;
				}
			}
		}

		/// <summary>
		/// Only marks logging as initialized and applies no configuration file.
		/// </summary>
		private static void Initialize()
		{
			initialized = true;
		}

		/// <summary>
		/// Initializes logging configured from the specific file
		/// </summary>
		/// <param name="configFileName">Log4Net configuration file name</param>
		public static void Initialize(string configFileName)
		{
			// A missing file is skipped without error, and logging is still marked initialized.
			if (File.Exists(configFileName))
				Log.Configure(configFileName);

			initialized = true;
		}

		private static readonly object syncRoot = new Object();
		private static bool initialized = false;
		private static readonly Log log = new Log();
	}
}
