/*
 * Toolbar plugin contract offering create-poller buttons and the ToolbarButtonEnum actions it
 * supports.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Common.Models.ManagePollers;

namespace ValteMex.Orion.Core.Common.Interfaces.ManagePollers
{
    public interface IManagePollersToolbarPlugin
    {
        IEnumerable<CreateNewPollerButton> CreateNewPollerButtons { get; }

        IEnumerable<ToolbarButtonEnum> SupportedActions { get; }

        /// <summary>
        /// Runs one action on a set of poller IDs with extra parameters; redirectUrl is out, so
        /// every implementation must assign it, even when returning false.
        /// </summary>
        bool PerformAction(
            ToolbarButtonEnum action, 
            string[] pollerIds, 
            IDictionary<string, object> parameters, 
            out string redirectUrl);
    }
}
