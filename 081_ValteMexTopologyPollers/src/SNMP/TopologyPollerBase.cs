/*
 * Base for topology SNMP pollers, adding per-VLAN credential switching, lazily loaded global
 * configuration flags, an inventory entry point that maps errors, and hex parsing of port lists.
 * To query a VLAN, a subclass calls SaveOriginalCommunityOrContext once, then calls InjectVlanInfo
 * with each VLAN ID and finally with null to restore the saved value; DetectOIDSupportForVLANs
 * follows this order itself. The four static settings share one lazy load from the calling
 * assembly's configuration. The public DoInventory fills Globals, Settings and Credentials before
 * calling the subclass's protected overload.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Settings;
using SettingsBase = ValteMex.Orion.Pollers.Framework.SettingsBase;

namespace ValteMex.Topology.Pollers.SNMP
{
	public abstract class TopologyPollerBase : SnmpPollerBase, IInventory
	{
		/// <summary>
		/// Holds the community (v2) or context (v3) captured by SaveOriginalCommunityOrContext;
		/// InjectVlanInfo restores it for a null or non-positive VLAN ID.
		/// </summary>
		private string originalCommunityOrContext;
		/// <summary>
		/// Set only after a v2 or v3 credential was copied, and never cleared, so saving happens
		/// once per instance. With other credential types it stays false and InjectVlanInfo throws.
		/// </summary>
		private bool saved;
		private static bool? enableFastTopologyInventory;
		private static int? fastTopologyInventoryMaxRetries;
		private static bool? fullL2Inventory;
		private static bool? fullL2InvenotryDuringOneShotInventory;
		protected abstract InventoryResultBase DoInventory(InventorySettingsBase inventorySettings);

		protected void SaveOriginalCommunityOrContext()
		{
			if (this.saved)
			{
				throw new InvalidOperationException("SaveOriginalCommunityOrContext() was called already");
			}
			this.originalCommunityOrContext = null;
			// The credentials are replaced with a new instance built from the old one, so later
			// community or context edits go to that instance rather than to the object assigned
			// before.
			if (base.Credentials is SnmpCredentialsV2)
			{
				SnmpCredentialsV2 credentialsV2 = new SnmpCredentialsV2((SnmpCredentialsV2)base.Credentials);
				this.originalCommunityOrContext = credentialsV2.Community;
				base.Credentials = credentialsV2;
				this.saved = true;
				return;
			}
			if (base.Credentials is SnmpCredentialsV3)
			{
				SnmpCredentialsV3 credentialsV3 = new SnmpCredentialsV3((SnmpCredentialsV3)base.Credentials);
				this.originalCommunityOrContext = credentialsV3.Context;
				base.Credentials = credentialsV3;
				this.saved = true;
			}
		}

		protected void InjectVlanInfo(int? vlanId)
		{
			if (!this.saved)
			{
				throw new InvalidOperationException("Need to call SaveOriginalCommunityOrContext() before InjectVlanInfo()");
			}
			SnmpCredentialsV2 credentialsV2 = (base.Credentials as SnmpCredentialsV2);
			if (credentialsV2 != null)
			{
				// With a positive VLAN ID the v2 community becomes the saved community, then '@',
				// then the ID; for example, a saved comm and VLAN 20 give comm@20. Otherwise the
				// saved community is restored.
				if (vlanId.HasValue && vlanId.Value > 0)
				{
					credentialsV2.Community = string.Format("{0}@{1}", this.originalCommunityOrContext, vlanId.Value);
					return;
				}
				credentialsV2.Community = this.originalCommunityOrContext;
				return;
			}
			else
			{
				SnmpCredentialsV3 credentialsV3 = base.Credentials as SnmpCredentialsV3;
				if (credentialsV3 != null)
				{
					// For v3 the context becomes vlan- plus the ID, for example vlan-20; a null or
					// non-positive ID restores the saved context. Other credential types are left
					// as they are.
					if (vlanId.HasValue && vlanId.Value > 0)
					{
						credentialsV3.Context = string.Format("vlan-{0}", vlanId.Value);
						return;
					}
					credentialsV3.Context = this.originalCommunityOrContext;
				}
				return;
			}
		}

		private static void LoadConfiguration()
		{
			Configuration callingAssemblyConfiguration = ConfigurationHelper.GetCallingAssemblyConfiguration();
			bool enableFast = callingAssemblyConfiguration.GetBool("EnableFastTopologyInventory", true);
			int maxRetries = callingAssemblyConfiguration.GetInt("FastTopologyInventoryMaxRetries", 9);
			bool fullInventory = callingAssemblyConfiguration.GetBool("FullL2Inventory", true);
			bool fullInventoryDuringOneShot = callingAssemblyConfiguration.GetBool("FullL2InventoryDuringOneShotInventory", false);
			// A zero or negative retry count is stored as int.MaxValue, so the fast inventory
			// retry limit is never reached.
			if (maxRetries <= 0)
			{
				maxRetries = int.MaxValue;
			}
			// All four fields are written together, so the first getter that finds its own field
			// empty also replaces any value already assigned through an internal setter.
			TopologyPollerBase.enableFastTopologyInventory = new bool?(enableFast);
			TopologyPollerBase.fastTopologyInventoryMaxRetries = new int?(maxRetries);
			TopologyPollerBase.fullL2Inventory = new bool?(fullInventory);
			TopologyPollerBase.fullL2InvenotryDuringOneShotInventory = new bool?(fullInventoryDuringOneShot);
		}

		public static bool EnableFastTopologyInventory
		{
			get
			{
				// Each getter loads configuration only while its own field is null; the internal
				// setters store a value without loading.
				if (!TopologyPollerBase.enableFastTopologyInventory.HasValue)
				{
					TopologyPollerBase.LoadConfiguration();
				}
				return TopologyPollerBase.enableFastTopologyInventory.Value;
			}
			internal set
			{
				TopologyPollerBase.enableFastTopologyInventory = new bool?(value);
			}
		}

		public static int FastTopologyInventoryMaxRetries
		{
			get
			{
				if (!TopologyPollerBase.fastTopologyInventoryMaxRetries.HasValue)
				{
					TopologyPollerBase.LoadConfiguration();
				}
				return TopologyPollerBase.fastTopologyInventoryMaxRetries.Value;
			}
			internal set
			{
				TopologyPollerBase.fastTopologyInventoryMaxRetries = new int?(value);
			}
		}

		public static bool FullL2Inventory
		{
			get
			{
				if (!TopologyPollerBase.fullL2Inventory.HasValue)
				{
					TopologyPollerBase.LoadConfiguration();
				}
				return TopologyPollerBase.fullL2Inventory.Value;
			}
			internal set
			{
				TopologyPollerBase.fullL2Inventory = new bool?(value);
			}
		}

		public static bool FullL2InventoryDuringOneShotInventory
		{
			get
			{
				if (!TopologyPollerBase.fullL2InvenotryDuringOneShotInventory.HasValue)
				{
					TopologyPollerBase.LoadConfiguration();
				}
				return TopologyPollerBase.fullL2InvenotryDuringOneShotInventory.Value;
			}
			internal set
			{
				TopologyPollerBase.fullL2InvenotryDuringOneShotInventory = new bool?(value);
			}
		}

		public virtual InventoryResultBase DoInventory(GlobalSettingsBase globalSettings, SettingsBase nodeSettings, InventorySettingsBase inventorySettings, Credential credentials)
		{
			base.Globals = SettingsHelper.ValidateGlobalSettings<SnmpGlobalSettings>(globalSettings);
			base.Settings = SettingsHelper.ValidateSettings<SnmpSettings>(nodeSettings);
			base.Credentials = SettingsHelper.ValidateCredentials<SnmpCredentials>(credentials);
			try
			{
				// An SnmpResponseException from the subclass becomes an Error result carrying its
				// error number and message; other exceptions propagate.
				return this.DoInventory(inventorySettings);
			}
			catch (SnmpResponseException ex)
			{
				InventoryPollerResult inventoryPollerResult = new InventoryPollerResult();
				inventoryPollerResult.Outcome = ResultState.Error;
				inventoryPollerResult.Error = new ResultError(ex.ErrorNumber, ex.Message);
				return inventoryPollerResult;
			}
		}

		protected void LogDebugMessage(string message)
		{
			if (PollerBase.log.IsDebugEnabled)
			{
				PollerBase.log.DebugFormat("{0} (PollerType:{1} on IP:{2}, Port:{3}, ProtocolVersion:{4})", new object[]
			{
				message,
				this.Description.PollerType,
				base.Settings.TargetIP,
				base.Settings.AgentPort,
				base.Settings.ProtocolVersion
			});
			}
		}

		protected InventoryPollerResult DetectOIDSupportForVLANs(string getNextOid, VlanIDsInventorySettings settings)
		{
			// Detection is skipped when the settings already mark indexing as unsupported or list
			// no VLANs.
			if (settings.SupportsIndexing == VlanIDsInventorySettings.IndexingSupportOptions.NotSupported)
			{
				return InventoryPollerResult.NotSupportedResult;
			}
			if (settings.VlanIDs.Length == 0)
			{
				return InventoryPollerResult.NotSupportedResult;
			}
			InventoryPollerResult result;
			try
			{
				// The finally block restores the saved community or context with
				// InjectVlanInfo(null), however the loop ends.
				this.SaveOriginalCommunityOrContext();
				string oid = SnmpHelper.CorrectMissingDotInOID(getNextOid);
				for (int i = 0; i < settings.VlanIDs.Length; i++)
				{
					int vlanId = settings.VlanIDs[i];
					if (PollerBase.log.IsDebugEnabled)
					{
						PollerBase.log.DebugFormat("Detecting OID {0} support on VLAN {1}", oid, vlanId);
					}
					try
					{
						this.InjectVlanInfo(new int?(vlanId));
						List<COID> nextOid = base.GetNextOid(oid);
						// Any answer at all marks VLAN indexing as supported in the caller's
						// settings, even when the OID turns out to be missing.
						settings.SupportsIndexing = VlanIDsInventorySettings.IndexingSupportOptions.Supported;
						// The OID counts as present only when exactly one varbind comes back and
						// it lies under the requested root.
						if (nextOid.Count == 1 && nextOid[0].OID.StartsWith(oid, StringComparison.OrdinalIgnoreCase))
						{
							if (PollerBase.log.IsDebugEnabled)
							{
								PollerBase.log.DebugFormat("Topology OID {0} is supported on VLAN {1}", oid, vlanId);
							}
							return InventoryPollerResult.SupportedResult;
						}
						else
						{
							if (PollerBase.log.IsDebugEnabled)
							{
								PollerBase.log.DebugFormat("Topology OID {0} is NOT supported on VLAN {1}, missing", oid, vlanId);
							}
							// With fast inventory on, probing stops after the VLAN at position
							// FastTopologyInventoryMaxRetries; with a limit of 9 that is the tenth
							// VLAN tried. With it off, every VLAN is tried.
							if (TopologyPollerBase.EnableFastTopologyInventory && i >= TopologyPollerBase.FastTopologyInventoryMaxRetries)
							{
								PollerBase.log.Debug("Fast Topology Inventory Max Retries limit reached");
								return InventoryPollerResult.NotSupportedResult;
							}
							continue;
						}
					}
					catch (SnmpResponseException ex)
					{
						if (PollerBase.log.IsDebugEnabled)
						{
							PollerBase.log.DebugFormat("Topology OID {0} is NOT supported on VLAN {1}, SNMP Error {2}", oid, vlanId, ex.ErrorNumber);
						}
						// On an SNMP error with fast inventory off, every VLAN is still tried.
						// With it on, any error other than 31002 marks indexing unsupported and
						// ends the probe, while 31002 counts toward the retry limit and marks
						// indexing supported.
						if (!TopologyPollerBase.EnableFastTopologyInventory)
						{
							continue;
						}
						if (ex.ErrorNumber != 31002u)
						{
							settings.SupportsIndexing = VlanIDsInventorySettings.IndexingSupportOptions.NotSupported;
							return InventoryPollerResult.NotSupportedResult;
						}
						if (i >= TopologyPollerBase.FastTopologyInventoryMaxRetries)
						{
							PollerBase.log.Debug("Fast Topology Inventory Max Retries limit reached");
							return InventoryPollerResult.NotSupportedResult;
						}
						settings.SupportsIndexing = VlanIDsInventorySettings.IndexingSupportOptions.Supported;
					}
				}
				// Reached when no VLAN showed the OID.
				result = InventoryPollerResult.NotSupportedResult;
			}
			finally
			{
				this.InjectVlanInfo(null);
			}
			return result;
		}

		protected List<int> GetPortIDs(string input, int initialPortId, Func<int, int> portIdIncrementFunction, Action<List<int>, int, int> portIdAddAction)
		{
			List<int> list = new List<int>();
			if (PollerBase.log.IsDebugEnabled)
			{
				PollerBase.log.DebugFormat("GetPortIDs({0})", input);
			}
			if (string.IsNullOrEmpty(input))
			{
				return list;
			}
			try
			{
				int position = 0;
				int portId = initialPortId;
				while (position < input.Length)
				{
					// Each character is read as a hex digit; a '0' adds nothing, and any other
					// digit's value goes to portIdAddAction with the current port ID.
					if (input[position] != '0')
					{
						// A character outside 0-9 and A-F gives -1, which is still handed to
						// portIdAddAction.
						int nibble = "0123456789ABCDEF".IndexOf(char.ToUpper(input[position]));
						portIdAddAction(list, portId, nibble);
					}
					position++;
					// The port ID then grows by portIdIncrementFunction applied to the count of
					// characters read so far. For example, input 80 with initial ID 1 and an
					// increment of 4 calls the add action once, with port 1 and digit 8, then
					// skips the 0 at port 5.
					portId += portIdIncrementFunction(position);
				}
			}
			catch (Exception ex)
			{
				// Failures are logged with the input and rethrown.
				PollerBase.log.ErrorFormat("GetPortIDs({0}) failed. Details: {1}", input, ex.Message);
				throw;
			}
			return list;
		}
	}
}
