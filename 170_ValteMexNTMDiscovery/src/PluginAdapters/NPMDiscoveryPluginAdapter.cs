/*
 * Extends the NPM discovery plugin in two ways. Its inventory definitions are the base steps
 * followed by wireless SNMP inventory steps, each wrapped so it can be used as an InventoryStep.
 * Processing a finished result fills in the type name and description of each discovered interface
 * from NTMDiscoveryDAL. The storage manager given to the constructor is assigned to the inherited
 * StorageManager property.
 */
using ValteMex.Common.Extensions;
using ValteMex.Logging;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NPM.DiscoveryPlugin;
using ValteMex.NPM.DiscoveryPlugin.Activities;
using ValteMex.NPM.DiscoveryPlugin.Features;
using ValteMex.NTM.Common;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Features;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Wireless.DiscoveryPlugin;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
    internal class NPMDiscoveryPluginAdapter : NPMDiscoveryPlugin, IDiscoveryPlugin
	{
		public NPMDiscoveryPluginAdapter(IStoreNPMDiscoveryResult storageManager)
		{
			StorageManager = storageManager;
		}

		public IList<InventoryStep> GetInventoryDefinitions()
		{
			// Base steps come first and the wrapped wireless steps are appended after them, so the
			// wireless steps follow every base step.
			var result = base.GetInventoryDefinitions().ToList();
            
			// wireless capabilities added here
			var wirelessInventorySteps = new InventoryActivities().ToList()
				.Select(inventoryStep => (InventoryStep) WirelessSnmpInventoryWrapper.Wrap(inventoryStep)).ToList();

            result.AddRange(wirelessInventorySteps);
			
			return result;
		}

		/// <summary>
		/// Throws ArgumentNullException for a null result, and NullReferenceException when the
		/// result holds no NPMDiscoveryPluginResult. Interfaces whose InterfaceType is zero or
		/// negative are left unchanged.
		/// </summary>
		public void ProcessDiscoveryResult(DiscoveryResultBase result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			var npmResult = result.GetPluginResultOfType<NPMDiscoveryPluginResult>();
			if (npmResult == null)
			{
				throw new NullReferenceException("NPM part of result is missing");
			}

			foreach (var discoveredInterface in npmResult.DiscoveredInterfaces)
			{
				if (discoveredInterface.InterfaceType > 0)
				{
					// Logged at Info level once per interface with a positive type. The type is
					// then looked up twice, once for the name and once for the description.
					Log.InfoFormat("Interface type {0}", discoveredInterface.InterfaceType);

					discoveredInterface.InterfaceTypeName = NTMDiscoveryDAL.GetInterfaceTypeName(discoveredInterface.InterfaceType);
					discoveredInterface.InterfaceTypeDescription = NTMDiscoveryDAL.GetInterfaceTypeDescription(discoveredInterface.InterfaceType);
				}
			}
		}

		#region Log
		static readonly Log Log = new Log();
		#endregion
	}
}
