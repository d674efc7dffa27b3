using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// A module's step of the background inventory of a node: the host runs the inventory, then
    /// hands its result back to be processed. FlagName keys the plug-in (e.g. "TopologyMeraki").
    /// </summary>
    public interface IBackgroundInventoryPlugin
    {
        string FlagName { get; }

        InventoryResultBase DoInventory(GlobalSettingsBase setting, Credential credential, Node node);

        /// <summary>
        /// True when the result changed the node (e.g. pollers were assigned).
        /// </summary>
        bool ProcessResults(InventoryResultBase result, Node node);
    }
}
