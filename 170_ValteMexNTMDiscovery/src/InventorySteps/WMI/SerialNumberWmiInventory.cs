/*
 * Finds which WMI serial-number pollers a target supports and returns their type names in a
 * WmiSerialNumberInventoryResult. DoInventory passes the three candidate pollers to the base
 * class's DetectSupportedPollers and copies the detected types into the result only when detection
 * reports Success. A thrown exception is logged at debug level with the target IP and turns the
 * whole result into a Failure.
 */
using System;
using System.Collections.Generic;
using ValteMex.NTM.Pollers.Topology.Results.Inventory;
using ValteMex.NTM.Pollers.Topology.WMI.SerialNumber;
using ValteMex.Orion.Core.Pollers;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.WMI;

namespace ValteMex.NTM.Discovery.InventorySteps.WMI
{
    public class SerialNumberWmiInventory : WmiInventoryBase
    {
        /// <summary>
        /// Candidate pollers handed to detection, created once for each inventory object.
        /// </summary>
        internal List<NtmWmiSerialNumberPollerBase> DetectSerialNumberPollers =
            new List<NtmWmiSerialNumberPollerBase>
            {
                new NtmWmiSerialNumberPollerGeneric(),
                new NtmWmiSerialNumberPollerIBM(),
                new NtmWmiSerialNumberPollerHP(),
            };

        protected override InventoryResultBase CreateResultInstance()
        {
            return new WmiSerialNumberInventoryResult();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            var inventoryResult = new WmiSerialNumberInventoryResult();
            var detectedPollers = new List<string>();

            try
            {
                // Detection runs with a new default WmiInventorySettings, not the
                // inventorySettings argument.
                var defaultPollersDetectResult = DetectSupportedPollers(DetectSerialNumberPollers,
                    new WmiInventorySettings(), false);
                if (defaultPollersDetectResult.Outcome == ResultState.Success)
                {
                    detectedPollers.AddRange(defaultPollersDetectResult.PollerTypes);
                }
            }
            catch (Exception e)
            {
                log.Debug(string.Format("Wmi Serial Number Pollers detection failed for IP {0}", Settings.TargetIP), e);
                inventoryResult.Outcome = ResultState.Failure;
                return inventoryResult;
            }

            // A non-Success detection outcome still reaches here and yields Success with an empty
            // PollerTypes list.
            inventoryResult.PollerTypes = detectedPollers;
            inventoryResult.Outcome = ResultState.Success;

            return inventoryResult;
        }
    }
}
