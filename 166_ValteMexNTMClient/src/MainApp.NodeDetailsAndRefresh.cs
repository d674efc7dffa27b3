using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinTabbedMdi;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.MapDetails;
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client
{
    /// <summary>
    /// The main window's handlers for node details changed on the map, the role-change check, and
    /// the refresh of scheduled discovery results (Ctrl+F5).
    /// </summary>
    public partial class MainApp
    {
        private void OnNodeDetailsUpdated(object sender, NodeDetailsUpdatedEventArgs e)
        {
            NodeDetailsUpdateAction(e.ChangedProperties, e.Node, e.PrevNodeRole, e.MapEndPoint);
        }

        /// <summary>
        /// The role change redraws only the active map's summary control that holds the node, so
        /// a node summarized on another open tab keeps its role; message names those tabs.
        /// </summary>
        private bool SideBarNodeDetailsCheckIfNodeRoleCanBeUpdated(int id, ref string message)
        {
            string summarizedBy = null;
            var tabNames = new List<string>();
            foreach (var group in tabbedMdiManager.TabGroups)
            {
                foreach (MdiTab mdiTab in group.Tabs)
                {
                    var ntmTab = mdiTab.Form as NTMTab;
                    if (ntmTab != null && ntmTab.UserControlNevron != UserControlNevron && ntmTab.UserControlNevron.NodeSummarizedOnMap(id, ref summarizedBy))
                    {
                        tabNames.Add(ntmTab.UserControlNevron.MapEntity.Name);
                    }
                }
            }

            if (tabNames.Any())
            {
                message = string.Format(Resources.LSGUICODE_MG0_12, summarizedBy, string.Join(",", tabNames));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the scheduled discoveries' results again: maps not open take their automatic
        /// scan results, and the active map's history bar is drawn again (which starts its merge
        /// when one is due).
        /// </summary>
        private void RefreshDiscoveryResults()
        {
            using (new StopTimerHelper(scheduleRefreshTimer))
            {
                ScheduledMapHelper.UpdateAllAutomaticScanResults();
                if (tabbedMdiManager.ActiveTab != null && tabbedMdiManager.ActiveTab.Form is NTMTab)
                {
                    DrawMapHistoryForActiveTab();
                }
            }
        }
    }
}
