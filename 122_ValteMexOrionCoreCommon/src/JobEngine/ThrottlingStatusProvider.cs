/*
 * Reads job engine throttling values from HKEY_LOCAL_MACHINE under a base path and registry view,
 * which default to the JobEngine.v2 path and the 32-bit view. Each call opens and disposes the
 * keys afresh, so it returns the registry's current values. A missing subkey gives a default: 0
 * for the single values, or an empty list for the scale factors.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace ValteMex.Orion.Core.Common.JobEngine
{
	public class ThrottlingStatusProvider : IThrottlingStatusProvider
	{
		private const string TotalJobWeightKey     = "TotalJobWeight";
		private const string PollingCompletionKey  = "PollingCompletion";
		private const string ScaleFactorsKey       = "ScaleFactors";
		private const string PollingCompletionName = "PollingCompletion";
		private const string TotalJobWeightName    = "TotalJobWeight";

		private const string DefaultJobEngineRegistryPath = @"Software\ValteMex\JobEngine.v2";

		private readonly string _baseJobEngineRegistryPath;
		private readonly RegistryView _registryView;

		public ThrottlingStatusProvider()
			: this(DefaultJobEngineRegistryPath, RegistryView.Registry32)
		{
		}

		internal ThrottlingStatusProvider(string jobEngineRegistrypath, RegistryView registryView)
		{
			// A null path falls back to the default, so the base path is never null.
			_baseJobEngineRegistryPath = jobEngineRegistrypath ?? DefaultJobEngineRegistryPath;
			_registryView = registryView;
		}

		/// <summary>
		/// Polling completion is in range <0;1>, where 0 indicates no polling has been completed and 1 indicates that polling is completed.
		/// </summary>
		/// <returns>The value in range <0;1></returns>
		public float GetPollingCompletion()
		{
			var valueInPercent = GetValue(PollingCompletionKey, PollingCompletionName, 0);
			// The registry stores a percentage, so 75 becomes 0.75.
			return valueInPercent / 100f;
		}

		public int GetTotalJobWeight()
		{
			return GetValue(TotalJobWeightKey, TotalJobWeightName, 0);
		}

		public IEnumerable<KeyValuePair<string, int>> GetScaleFactors()
		{
			using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, _registryView))
			using (var keyRoot = localMachine.OpenSubKey(GetKey(ScaleFactorsKey)))
			{
				if (keyRoot == null)
					return Enumerable.Empty<KeyValuePair<string, int>>();

				// ToList runs the query while keyRoot is still open; a lazy sequence would read
				// from a key that has already been disposed.
				return keyRoot.GetValueNames()
					.Select(g => new KeyValuePair<string, int>(g, (int)keyRoot.GetValue(g, 0)))
					.ToList();
			}
		}

		internal T GetValue<T>(string key, string name, T defaultValue)
		{
			using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, _registryView))
			using (var keyRoot = localMachine.OpenSubKey(GetKey(key)))
			{
				if (keyRoot == null)
					return defaultValue;

				// A missing value name returns defaultValue, and a stored value of a type other
				// than T makes the cast throw.
				return (T)keyRoot.GetValue(name, defaultValue);
			}
		}

		private string GetKey(string key)
		{
			return _baseJobEngineRegistryPath + @"\" + key;
		}
	}
}
