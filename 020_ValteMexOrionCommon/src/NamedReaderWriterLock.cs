using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ValteMex.Orion.Common
{
	public class NamedReaderWriterLock
	{
		private readonly ConcurrentDictionary<string, ReaderWriterLockSlim> LockDictionary
			= new ConcurrentDictionary<string, ReaderWriterLockSlim>();

		ReaderWriterLockSlim GetLock(string name)
		{
			// Locks are created on first use per name and kept for the life of this instance.
			return LockDictionary.GetOrAdd(name, (s) => new ReaderWriterLockSlim());
		}

		/// <summary>
		/// Acquire a read lock for the given name and then perform action.
		/// </summary>
		/// <returns>True if action was performed, otherwise false.</returns>
		public bool TryRunWithReadLock(string name, Action action, TimeSpan timeout)
		{
			bool result = false;
			var netLock = GetLock(name);
			try
			{
				// A timeout skips the action and returns false.
				if (netLock.TryEnterReadLock(timeout))
				{
					result = true;
					action();
				}
			}
			finally
			{
				// Checking the held flag releases only a lock this thread actually entered. An
				// exception from the action still releases the lock and propagates.
				if (netLock.IsReadLockHeld)
				{
					netLock.ExitReadLock();
				}
			}
			return result;
		}

		/// <summary>
		/// Acquire a write lock for the given name and then perform action.
		/// </summary>
		/// <returns>True if action was performed, otherwise false.</returns>
		public bool TryRunWithWriteLock(string name, Action action, TimeSpan timeout)
		{
			bool result = false;
			var netLock = GetLock(name);
			try
			{
				// Write access waits for readers and writers of the same name; other names never
				// block.
				if (netLock.TryEnterWriteLock(timeout))
				{
					result = true;
					action();
				}
			}
			finally
			{
				if (netLock.IsWriteLockHeld)
				{
					netLock.ExitWriteLock();
				}
			}
			return result;
		}
	}
}
