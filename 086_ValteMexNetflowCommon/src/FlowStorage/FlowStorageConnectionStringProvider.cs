/*
 * Provides the flow storage connection string. It is decoded once from the local config file and
 * cached in a static field shared by all instances. Reads return the cached value, and the first
 * read loads it under a lock. A failed load throws and leaves the cache null, so the next read
 * tries again.
 */
using System;
using ValteMex.Logging;
using ValteMex.Netflow.Common.Interfaces;
using ValteMex.NetFlow.Utils;

namespace ValteMex.Netflow.Common.FlowStorage
{
	public class FlowStorageConnectionStringProvider : IFlowStorageConnectionStringProvider
	{
		private static readonly object LockObject = new object();
		private static readonly Log Log = new Log();
		private static string connectionString;

		public string ConnectionString
		{
			get
			{
				// Uses the cached value without locking once it is set.
				return connectionString ?? LoadConnectionString();
			}
			set
			{
				// The property is read-only in practice: any assignment throws.
				throw new InvalidOperationException();
			}
		}

		private static string LoadConnectionString()
		{
			if (connectionString == null)
			{
				lock (LockObject)
				{
					// The second check inside the lock stops threads that waited on the lock from
					// decoding again.
					if (string.IsNullOrEmpty(connectionString))
					{
						// The out parameter writes straight into the static cache. On failure it
						// stays null, so the exception is raised and later calls retry.
						if (!NetFlowStorageConfig.Load().TryDecodeConnectionString(out connectionString))
						{
							throw new FlowStorageConnectionStringNotFoundException("NTA is not configured properly, please re-run the configuration wizard");
						}
					}
				}

				// Logs only the password-safe form. Each thread that saw null before the lock
				// reaches this line, so the message can repeat.
				Log.Info("Flow Storage database connection string: " + SqlServerConnectionStringHelper.GetPasswordSafeConnectionString(connectionString));
			}

			return connectionString;
		}

		public class FlowStorageConnectionStringNotFoundException : Exception
		{
			public FlowStorageConnectionStringNotFoundException(string message)
				: base(message)
			{
			}
		}
	}
}
