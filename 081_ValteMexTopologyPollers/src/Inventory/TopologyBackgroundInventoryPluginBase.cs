/*
 * Provides the shared base for topology background inventory plugins, holding the pollers manager
 * that each subclass constructor supplies. DoInventory asks that manager to inventory a node by
 * its ID and SysObjectID. ProcessResults takes the poller types from a successful
 * InventoryPollersResult and hands them back to the manager for assignment to the same node.
 * Callers run DoInventory first and then pass its result to ProcessResults.
 */
using System;

using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Topology.Pollers.Inventory
{
    public abstract class TopologyBackgroundInventoryPluginBase : IBackgroundInventoryPlugin
    {
        private readonly IPollersManager _pollersManager;

        public abstract string FlagName { get; }

        protected TopologyBackgroundInventoryPluginBase(IPollersManager pollersManager)
        {
            // A null manager fails at construction rather than on the first inventory call.
            _pollersManager = pollersManager ?? throw new ArgumentNullException(nameof(pollersManager));
        }

        public InventoryResultBase DoInventory(GlobalSettingsBase setting, Credential credential, Node node)
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));

            return _pollersManager.PerformInventory(node.ID, node.SysObjectID);
        }

        public bool ProcessResults(InventoryResultBase result, Node node)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            if (node == null)
                throw new ArgumentNullException(nameof(node));

            // Returns true only for an InventoryPollersResult whose outcome is Successful, after
            // its poller types have been assigned. Any other outcome returns false without
            // assigning, and any other result type throws.
            if (result is InventoryPollersResult pollersResult)
            {
                if (pollersResult.Outcome == ResultState.Successful)
                {
                    _pollersManager.AssignPollers(node.Id, pollersResult.PollerTypes);
                    return true;
                }
            }
            else
                throw new ArgumentException("Inventory result type should be 'InventoryPollersResult'.", nameof(result));

            return false;

        }
    }
}
