/*
 * Decides whether Windows is waiting for a restart by probing registry values through
 * IRegistryProvider. Any of four single values existing is enough, as is a non-empty list in the
 * session manager's multi-string PendingFileRenameOperations. Checks run in list order and stop at
 * the first hit, which is logged as a warning. Any exception is logged and reported as no pending
 * reboot.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;

#endregion

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
	public class PendingRebootDetector : IPendingRebootDetector
	{
		private readonly IRegistryProvider registryProvider;
		private readonly ILogger logger;

		private const string ComponentBasedServicingKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Component Based Servicing";
		private const string ComponentBasedServicingKeyName = "RebootPending";

		private const string AutoUpdateKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update";
		private const string AutoUpdateKeyName = "RebootPending";

		private const string JoinDomainKeyPath = @"SYSTEM\CurrentControlSet\Services\Netlogon";
		/// <summary>
		/// Both names live under the same Netlogon key and are checked as two separate pairs.
		/// </summary>
		private static readonly string[] joinDomainKeyValues = {"JoinDomain", "AvoidSpnSet"};

		private const string PendingFileRenameOperationsKeyPath = @"SYSTEM\CurrentControlSet\Control\Session Manager";
		private const string PendingFileRenameOperationsKeyValueMultiString = "PendingFileRenameOperations";

		/// <summary>
		/// Each pair holds the registry key path in Key and the value name in Value. A list is used
		/// rather than a dictionary because the Netlogon path occurs twice.
		/// </summary>
		private readonly List<KeyValuePair<string, string>> keysToCheck;

		public PendingRebootDetector(IRegistryProvider registryProvider, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(registryProvider, nameof(registryProvider));
			Require.NotNull(loggerFactory, nameof(loggerFactory));

			this.registryProvider = registryProvider;

			logger = loggerFactory(GetType());
			
			keysToCheck = new List<KeyValuePair<string, string>>
			{
				new KeyValuePair<string, string>(ComponentBasedServicingKeyPath, ComponentBasedServicingKeyName),
				new KeyValuePair<string, string>(AutoUpdateKeyPath, AutoUpdateKeyName),
				new KeyValuePair<string, string>(JoinDomainKeyPath, joinDomainKeyValues[0]),
				new KeyValuePair<string, string>(JoinDomainKeyPath, joinDomainKeyValues[1])
			};
		}

		/// <summary>
		/// An exception from any probe skips all remaining probes, including the rename-operations
		/// check, and the method returns false. The multi-string check always runs last.
		/// </summary>
		public bool IsPendingReboot()
		{
			logger.Debug("Checking pending reboot");

			try
			{
				// Exiting if pending reboot is detected since the majority of the problems will occur with just some of the registry values found above
				if (keysToCheck.Any(k => CheckRegistryValueForPendingReboot(k.Key, k.Value)))
				{
					return true;
				}

				if (CheckRegistryValuesForPendingReboot(PendingFileRenameOperationsKeyPath, PendingFileRenameOperationsKeyValueMultiString))
				{
					return true;
				}
			}
			catch (Exception e)
			{
				logger.Error(e.Message);
			}

			return false;
		}

		/// <summary>
		/// When TryGetValueAsString reports success, the content is never inspected, so an existing
		/// value counts as pending whatever it holds.
		/// </summary>
		private bool CheckRegistryValueForPendingReboot(string registryKeyPath, string registryKeyValue)
		{
			string value;

			if (registryProvider.TryGetValueAsString(registryKeyPath, registryKeyValue, out value))
			{
				logger.Warn(@"Pending reboot detected for " + registryKeyPath + "." + registryKeyValue + " with value:" + value);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Unlike the single-value probes, this one needs a non-null, non-empty array; an existing
		/// but empty multi-string gives false.
		/// </summary>
		private bool CheckRegistryValuesForPendingReboot(string registryKeyPath, string registryKeyValue)
		{
			string[] value;

			if (registryProvider.TryGetValueAsMultiString(registryKeyPath, registryKeyValue, out value) && value != null && value.Any())
			{
				logger.Warn(@"Pending reboot detected for " + registryKeyPath + "." + registryKeyValue + " with values:"
				            + string.Join(", ", value));
				return true;
			}

			return false;
		}
	}
}
