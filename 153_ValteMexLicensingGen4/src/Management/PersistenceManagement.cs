/*
 * Records a hardware key in the primary store, so it is remembered, and checks whether the current
 * hardware key is already recorded. Every store access runs inside the store's required lock. The
 * store keeps a set of auxiliary keys and a single sticky export key that is assigned only once.
 * The remember methods report success and, through changesMade, whether a save actually happened.
 * A corrupt store reports failure and is left unchanged.
 */
using System;
using System.Linq;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Licensing.Gen4.Utils;

using Log = ValteMex.Logging.Log;

namespace ValteMex.Licensing.Gen4.Management
{
	internal class PersistenceManagement : IRememberHardware
	{
		private static readonly Log Log = new Log();
		private readonly ILicenseServices _wrapper;

		public PersistenceManagement(ILicenseServices wrapper)
		{
			_wrapper = wrapper;
		}

		public bool RememberHardware(out bool changesMade)
		{
			var licenseStore = _wrapper.GetService<ILicenseStore>();
			changesMade = false;

			if (licenseStore == null)
				return false;
			try
			{
				// Item1 is success and Item2 is whether anything was saved; any exception is
				// logged and reported as failure with no changes.
				var result = licenseStore.WithinRequiredLock(RememberHardwareWithinLock);
				changesMade = result.Item2;
				return result.Item1;
			}
			catch (Exception ex)
			{
				Log.Error("Unable to remember.", ex);
				return false;
			}
		}

		public bool RememberHardware(byte[] key, out bool changesMade)
		{
			var licenseStore = _wrapper.GetService<ILicenseStore>();
			changesMade = false;
			if (licenseStore == null)
				return false;
			try
			{
				var result = licenseStore.WithinRequiredLock(s => RememberHardwareWithinLock(s, key));
				changesMade = result.Item2;
				return result.Item1;
			}
			catch (Exception ex)
			{
				Log.Error("Unable to remember.", ex);
				return false;
			}
		}

		public bool IsHardwareRemembered()
		{
			var licenseStore = _wrapper.GetService<ILicenseStore>();
			if (licenseStore == null)
				return false;
			return licenseStore.WithinRequiredLock(IsRememberedWithinLock);
		}

		private static Tuple<bool, bool> RememberHardwareWithinLock(IPrimaryStore store)
		{
			if (store.IsCorrupt)
				return new Tuple<bool, bool>(false, false);
			// Without an explicit key, the validator's primary hardware key is remembered.
			return RememberHardwareWithinLock(store, store.Validator.HardwareDetails.PrimaryKey);
		}

		private static Tuple<bool, bool> RememberHardwareWithinLock(IPrimaryStore store, byte[] key)
		{
			if (store.IsCorrupt)
				return new Tuple<bool, bool>(false, false);

			var requiresFlush = false;

			// The sticky key is only filled in when empty and is never overwritten.
			if (store.ContainerRoot.StickyExportBytes == null)
			{
				store.ContainerRoot.StickyExportBytes = key;
				requiresFlush = true;
			}

			var auxKeys = store.ContainerRoot.EnsureAuxKeys();
			// Add returns true only for a new key, and |= keeps any earlier need to save.
			requiresFlush |= auxKeys.Add(key);

			if (!requiresFlush)
				return new Tuple<bool, bool>(true, false);

			if (store.Save())
				return new Tuple<bool, bool>(true, true);

			// A failed save reports failure and no changes, even though the container was modified
			// in memory.
			return new Tuple<bool, bool>(false, false);
		}

		private static bool IsRememberedWithinLock(IPrimaryStore store)
		{
			if (store.IsCorrupt)
				return false;

			var key = store.Validator.HardwareDetails.PrimaryKey;

			// Keys are compared by byte content, and a missing root or key set counts as not
			// remembered.
			return store.ContainerRoot?.AuxKeys?.Keys?.Any(x => x.SequenceEqual(key)) == true;
		}
	}
}
