/*
 * Keeps values for the life of one request. Store returns HttpContext.Items under ASP.NET,
 * otherwise a Hashtable attached as an extension to the current WCF OperationContext, otherwise
 * null. Get, TryGet and Forget lock on the store's SyncRoot. With no store, Get calls the getter
 * every time and nothing is kept.
 */
using System;
using System.Collections;
using System.ServiceModel;
using System.Web;

namespace ValteMex.Orion.Core.Common.Caching
{
	/// <summary>
	/// Facilitates request scoped caching that works with both Web and WCF hosts
	/// </summary>
	public static class RequestCache
	{
		[Serializable]
		private sealed class Storage : IExtension<OperationContext>
		{
			public void Attach(OperationContext owner)
			{
			}

			public void Detach(OperationContext owner)
			{
			}

			internal readonly IDictionary Items = new Dictionary();

			[Serializable]
			internal sealed class Dictionary : Hashtable
			{
			}
		}

		private static IDictionary Store
		{
			get
			{                
				HttpContext web = HttpContext.Current;
				if (web != null)
				{
					return web.Items;
				}

				OperationContext soap = OperationContext.Current;
				if (soap == null) return null;
				
				// The extension is created on first use within an operation, so later calls in the
				// same operation share its Items.
				Storage extension = soap.Extensions.Find<Storage>();
				if (extension == null)
				{
                    extension = new Storage();
                    try
                    {
                    }
                    finally
                    {
                        soap.Extensions.Add(extension);
                    }					
                }

                return extension.Items;
			}
		}

		/// <summary>
		/// Gets or creates the value for the given key
		/// </summary>
		public static T Get<T>(string key, Getter<T> getter)
		{
			IDictionary store = Store;
			if (store == null) return getter();

			lock (store.SyncRoot)
			{
				T value;
				if (InnerGet(store, key, out value))
				{
					return value;
				}

				// For web Items the getter runs while the lock is held. For the WCF Hashtable it
				// runs below, outside the lock, so two callers may both run it and the last write
				// wins.
				if (!(store is Storage.Dictionary))
				{
				    value = getter();
                    try
                    {
                    }
                    finally
                    {
                        // Writes placed in finally blocks are not cut short by Thread.Abort.
                        store[key] = value;
                    }					
                    return value;
				}
			}

			var val = getter();

			lock (store.SyncRoot)
			{
				try
				{
				}
				finally
				{
					store[key] = val;
				}
			}
			return val;
		}

		/// <summary>
		/// Attempts to get the value from the cache
		/// </summary>
		public static bool TryGet<T>(string key, out T value)
		{
			IDictionary store = Store;
			if (store != null)
			{
				lock (store.SyncRoot)
				{
					if (InnerGet(store, key, out value))
					{
						return true;
					}
				}
			}

			value = default(T);
			return false;
		}

		private static bool InnerGet<T>(IDictionary store, string key, out T value)
		{
			if (store.Contains(key))
			{
				var storedValue = store[key];
				// A value of another type counts as a miss. With an int stored under the key,
				// Get<string> returns false here and Get replaces the value.
				if (storedValue is T)
				{
					value = (T)storedValue;
					return true;
				}
			}

			value = default(T);
			return false;
		}

		/// <summary>
		/// Removes the given key from the cache
		/// </summary>
		public static void Forget(string key)
		{
			IDictionary store = Store;
			if (store == null) return;

			lock (store.SyncRoot)
			{
				try
				{
				}
				finally
				{
					store.Remove(key);
				}
			}
		}

		/// <summary>
		/// Delegate to use with the Get method
		/// </summary>
		public delegate T Getter<T>();
	}
}
