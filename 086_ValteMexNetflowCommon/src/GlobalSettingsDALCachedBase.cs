/*
 * Keeps an in-memory copy of all key/value settings loaded from an IGlobalSettingsDALBase store
 * and raises SettingChanged when a value differs from the cached one. GetSetting reloads
 * synchronously while the cache is empty or Timeout is zero. Otherwise, once the cache is older
 * than Timeout, it starts a background Reload and still answers from the current copy. Reload runs
 * under a lock, swaps in a fresh dictionary and compares it with the previous one to report
 * changed, removed and added keys, while SetSetting writes through to the store and updates the
 * cache. Event handlers run asynchronously, so neither path waits for them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Threading.Tasks;
using ValteMex.Logging;


namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// A removed key carries GetDefaultValue() as NewValue, and an added key carries it as
    /// OldValue.
    /// </summary>
    public class SettingChangedEventArgs<TValue> : EventArgs
    {
        public SettingChangedEventArgs(string key, TValue oldValue, TValue newValue)
        {
            Key = key;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string Key { get; }

        public TValue OldValue { get; }
        public TValue NewValue { get; }
    }

    public class GlobalSettingsDALCachedBase<TValue>
    {
        private static readonly Log Log = new Log();

        private readonly IGlobalSettingsDALBase<TValue> globalSettingsDAL;
        private readonly object syncObject = new object();

        /// <summary>
        /// Hides the DateTime.UtcNow to mock date
        /// </summary>
        private readonly Func<DateTime> GetCurrentDateTime = () => DateTime.UtcNow;

        /// <summary>
        /// Replaced as a whole on each successful reload, so a reader holding the old reference
        /// keeps a complete snapshot; SetSetting writes single entries into the current one.
        /// </summary>
        private ConcurrentDictionary<string, TValue> settingsCache;

        /// <summary>
        /// MinValue until the first reload finishes; during a reload it holds MaxValue minus
        /// Timeout, so adding Timeout gives exactly MaxValue without overflow.
        /// </summary>
        private DateTime lastReloadTime = DateTime.MinValue;

        /// <summary>
        /// Static, so one value covers every instance with the same TValue; TimeSpan.Zero makes
        /// every GetSetting reload.
        /// </summary>
        public static TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);
        
        internal GlobalSettingsDALCachedBase(IGlobalSettingsDALBase<TValue> globalSettingsDAL)
        {
            this.globalSettingsDAL = globalSettingsDAL;
            settingsCache = new ConcurrentDictionary<string, TValue>();
        }

		public event EventHandler<SettingChangedEventArgs<TValue>> SettingChanged;

        protected virtual void OnSettingChanged(string key, TValue oldValue, TValue newValue)
        {
			Log.DebugFormat(
				"Global Setting with key {0} changed value from {1} to {2}",
                key,
				HasDefaultValue(oldValue) ? "<none>" : oldValue.ToString(),
				HasDefaultValue(newValue) ? "<none>" : newValue.ToString());

			var handler = SettingChanged;
			var args = new SettingChangedEventArgs<TValue>(key, oldValue, newValue);

			if (handler == null) return;
			foreach (EventHandler<SettingChangedEventArgs<TValue>> d in handler.GetInvocationList())
			{
				d.BeginInvoke(this, args, EndAsyncEvent, null);
			}
        }

		/// <summary>
		/// Completion callback for each BeginInvoke: EndInvoke rethrows whatever the handler threw,
		/// and that exception is logged and swallowed here.
		/// </summary>
		private void EndAsyncEvent(IAsyncResult iar)
		{
			var ar = (AsyncResult)iar;
			var invokedMethod = (EventHandler<SettingChangedEventArgs<TValue>>)ar.AsyncDelegate;

			try
			{
				invokedMethod.EndInvoke(iar);
			}
			catch (Exception ex)
			{
				Log.Error("One of handlers of SettingsChanged event threw an exception. Continue execution.", ex);
			}
		}

        /// <summary>
        /// Returns early when the cache is non-empty, Timeout is non-zero and the last reload is
        /// newer than Timeout, so threads queued on the lock behind one reload do not load again.
        /// Example with a Timeout of 30 s: after a reload finishing at t, calls before t+30 s
        /// return at once. An empty cache never returns early, so a failed first load is retried on
        /// the next call.
        /// </summary>
        public void Reload()
        {
            lock (syncObject)
            {
                if (settingsCache.Any()
                    && Timeout != TimeSpan.Zero
                    && lastReloadTime + Timeout > GetCurrentDateTime())
                {
                    return;
                }

                try
                {

                    // this will prevent recursive calls and also block other threads while clache is being reloaded
                    lastReloadTime = DateTime.MaxValue - Timeout;

                    // The store is read before any state changes, so if it throws, the old cache
                    // stays in place and only the logging and the finally block run.
                    var newSettings = globalSettingsDAL.GetSettings();
                    var oldSettings = new Dictionary<string, TValue>(settingsCache);

                    settingsCache = new ConcurrentDictionary<string, TValue>(newSettings);
                    Log.Verbose("Global Settings Cache was reloaded.");

                    foreach (var oldKeyValuePair in oldSettings)
                    {
                        if (newSettings.ContainsKey(oldKeyValuePair.Key))
                        {
                            // Key still exists
                            if (!Compare(settingsCache[oldKeyValuePair.Key], oldKeyValuePair.Value))
                            {
                                OnSettingChanged(oldKeyValuePair.Key, oldKeyValuePair.Value, settingsCache[oldKeyValuePair.Key]);
                            }
                            // Removing matched keys leaves only the keys added since the last
                            // load; the cache already holds its own copy, so it is not affected.
                            newSettings.Remove(oldKeyValuePair.Key);
                        }
                        else
                        {
                            // Key was deleted
                            OnSettingChanged(oldKeyValuePair.Key, oldKeyValuePair.Value, GetDefaultValue());
                        }
                    }

                    // On the first load oldSettings is empty, so no added-key events fire for the
                    // initial set.
                    if (oldSettings.Any())
                    {
                        // It means that cache was already loaded and some settings were changed in the middle of our flow.
                        foreach (var newKeyValuePair in newSettings)
                        {
                            // New key was created
                            OnSettingChanged(newKeyValuePair.Key, GetDefaultValue(), newKeyValuePair.Value);
                        }
                    }
                    else
                    {
	                    Log.DebugFormat("Global Settings Cache was loaded for the first time.");
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Error reloading NetflowGlobal Settings.", ex);
                }
                finally
                {
                    // Stamped even after a failure, so with a non-empty cache a failing store is
                    // retried only after Timeout.
                    lastReloadTime = GetCurrentDateTime();
                }
            }
        }

        /// <summary>
        /// While a background reload is running, lastReloadTime is near MaxValue, so no second task
        /// starts. After expiry the caller still gets the old value until the background reload
        /// swaps in the new dictionary. The indexer throws KeyNotFoundException for a key the store
        /// did not return.
        /// </summary>
        internal TValue GetSetting(string key)
        {
            if (!settingsCache.Any()
                || Timeout == TimeSpan.Zero)
            {
                Reload();
            }
            else if (lastReloadTime + Timeout < GetCurrentDateTime())
            {
                Task.Factory.StartNew(Reload);
            }

            return settingsCache[key];
        }

		/// <summary>
		/// GetOrAdd returns the cached value or inserts default(TValue) for an unknown key, so
		/// assigning default to a new key writes nothing and returns false. The store is written
		/// before the cache and the event, so if the store throws, neither changes; the method
		/// returns true only when a write happened.
		/// </summary>
		internal bool SetSetting(string key, TValue value)
		{
		    if (!settingsCache.Any())
		    {
		        Reload();
		    }
		    var oldValue = settingsCache.GetOrAdd(key, _ => default(TValue));

            if (!Compare(oldValue, value))
			{
				globalSettingsDAL.SetSetting(key, value);
				settingsCache[key] = value;
				OnSettingChanged(key, oldValue, value);
				if (Log.IsDebugEnabled)
				{
					Log.Debug("SetSetting was executed from: \r\n" + new StackTrace());
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Uses the default equality for TValue, which for string is ordinal and case-sensitive.
		/// </summary>
		private bool Compare(TValue x, TValue y)
		{
			return EqualityComparer<TValue>.Default.Equals(x, y);
		}

        private bool HasDefaultValue(TValue x)
        {
            return Compare(x, GetDefaultValue());
        }

        protected virtual TValue GetDefaultValue()
        {
            return default(TValue);
        }
    }
}
