using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Common.Models.ManagePollers;

namespace ValteMex.Orion.Core.Common.Interfaces.ManagePollers
{
    /// <summary>
    /// Plugin for the manage pollers grid and its panels.
    /// </summary>
    public interface IManagePollersPlugin
    {
        /// <summary>
        /// Fills in, in place, the grid columns this plugin owns on lines that other code has
        /// already created.
        /// </summary>
        void FillMissingGridValues(IEnumerable<ManagePollersGridLine> gridLines);

        /// <summary>
        /// The technology polling id is matched as a string, so it must match the registered id
        /// exactly.
        /// </summary>
        bool IsTechnologyPollingSupported(string technologyPollingId);

        IEnumerable<string> PluginResources { get; }

        string ModuleFolderName { get; }

        /// <summary>
        /// Each pair is an int key with its display text, for the given action and poller.
        /// </summary>
        IEnumerable<KeyValuePair<int, string>> GetTopPanelItems(string action, string pollerId);

        /// <summary>
        /// Return the list of tab items
        /// </summary>
        /// <returns>Key is the tab title, Value is the path to ascx control</returns>
        IEnumerable<KeyValuePair<string, string>> TabItems { get; }

        /// <summary>
        /// The result is keyed by an int id, with the poller status for each key. The statuses
        /// argument limits the statuses asked for.
        /// </summary>
        Dictionary<int, PollerStatusEnum> GetPollerAssignments(IInformationServiceProxy proxy, string pollerId,
            PollerStatusEnum[] pollerStatuses);
    }
}
