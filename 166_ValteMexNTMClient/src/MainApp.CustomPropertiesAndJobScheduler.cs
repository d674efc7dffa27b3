using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using System.ServiceProcess;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client
{
    /// <summary>
    /// The main window's handlers that keep the sidebar's custom properties and node labels in step with the
    /// active map, and the check of the job scheduler service when the window opens.
    /// </summary>
    public partial class MainApp
    {
        private const string JobSchedulerServiceName = "SWNTMJobSchedulerSvc";

        /// <summary>
        /// The node display options list the custom properties the active map defines; with no
        /// saved map the list holds none.
        /// </summary>
        private void UpdateCustomPropertiesTree()
        {
            var mapPath = UserControlNevron?.MapEntity?.MapPath;
            if (string.IsNullOrEmpty(mapPath) || !File.Exists(mapPath))
            {
                nodeDisplayOptionsSidebarView.CleanCustomProperties();
                return;
            }
            using (var provider = new SQLiteConnectionProvider(mapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapPath)))
            {
                nodeDisplayOptionsSidebarView.FillCustomProperties(provider);
            }
        }

        private void OnCustomPropertiesUpdated(object sender, EventArgs e)
        {
            UpdateCustomPropertiesTree();
        }

        /// <summary>
        /// Scheduled discoveries need the job scheduler service: a stopped service is started, as
        /// the scheduling client does; a machine without it, or whose service controller can't query
        /// services, is logged and the window still opens.
        /// </summary>
        private void ShowStartServiceDialog()
        {
            try
            {
                using (var service = new ServiceController(JobSchedulerServiceName))
                {
                    if (service.Status == ServiceControllerStatus.Stopped || service.Status == ServiceControllerStatus.StopPending)
                    {
                        Log.Warn(JobSchedulerServiceName + " service was stopped. Starting service ...");
                        service.Start();
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                Log.Warn(JobSchedulerServiceName + " service is not available; scheduled discoveries can't run", ex);
            }
            catch (Win32Exception ex)
            {
                Log.Warn(JobSchedulerServiceName + " service can't be started", ex);
            }
            catch (NotImplementedException ex)
            {
                // The service controller can't query the service's status.
                Log.Warn(JobSchedulerServiceName + " service can't be queried; scheduled discoveries can't run", ex);
            }
        }

        /// <summary>
        /// The node labels show the fields checked in the node display options; run behind the
        /// progress dialog (off the UI thread, so the drawing is changed on it) or directly with
        /// no dialog while a map opens.
        /// </summary>
        private void SelectUnselectOption(WaitDialog dialog)
        {
            try
            {
                Action apply = () =>
                {
                    UserControlNevron.DisplayFieldsForNodeLabel = GetMapDisplayFields(nodeDisplayOptionsSidebarView.UltraTree.Nodes.Cast<UltraTreeNode>());
                    UserControlNevron.UpdateNodeDetails(UserControlNevron.NDrawDocument.ActiveLayer.Children(NFilters.Shape2D).OfType<NRectangleShape>().ToList());
                };
                if (InvokeRequired)
                {
                    Invoke(apply);
                }
                else
                {
                    apply();
                }
            }
            catch (Exception e)
            {
                Log.Error("Error has occurred during changing node options: ", e);
            }
            finally
            {
                if (dialog != null)
                {
                    BeginInvoke((MethodInvoker)(() => dialog.Close()));
                }
            }
        }

        /// <summary>
        /// Custom connections that another tab of the same map file added or removed are drawn in
        /// (or taken out of) this map view too; the other tab already stored them. Runs on the UI
        /// thread.
        /// </summary>
        private void UpdateDirtyCustomConnections(UserControlNevron view)
        {
            if (view == null || (!view.CustomConnectionsToAdd.Any() && !view.CustomConnectionsToRemove.Any()))
            {
                return;
            }
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => UpdateDirtyCustomConnections(view)));
                return;
            }

            view.HistoryService.Pause();
            try
            {
                foreach (var edge in view.CustomConnectionsToRemove)
                {
                    view.MapEntityManager.DeleteEdge(edge, view.DisplayedEdges);
                    view.MapEntity.Edges.RemoveAll(e => e.DataEquals(edge));
                }

                var mapPath = view.MapEntity.MapPath;
                var toAdd = view.CustomConnectionsToAdd.Where(edge => !view.MapEntity.Edges.Any(e => e.DataEquals(edge))).ToList();
                if (toAdd.Any())
                {
                    view.MapEntity.Edges.AddRange(toAdd);
                    using (var provider = new SQLiteConnectionProvider(mapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapPath)))
                    {
                        var factory = new DirectDataAccessorsFactory();
                        factory.Initialize(new DefaultStorage(provider));
                        view.MapEntityManager.AddEdges(toAdd, factory);
                    }
                }
            }
            finally
            {
                view.CustomConnectionsToAdd.Clear();
                view.CustomConnectionsToRemove.Clear();
                view.HistoryService.Resume();
            }
        }

        /// <summary>
        /// The map's latest discovery (the newest history entry of its file) after a scan result
        /// was merged into it; the status bar reads it.
        /// </summary>
        private void UpdateLatestHistory(MapData mapData)
        {
            var mapPath = mapData?.MapPath;
            if (string.IsNullOrEmpty(mapPath) || !File.Exists(mapPath))
            {
                return;
            }
            using (var provider = new SQLiteConnectionProvider(mapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapPath)))
            {
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));
                mapData.LastDiscoveryHistory = factory.GetDataAccessor<IDiscoveryHistoryDataAccessor>().GetAllDiscoveryHistory()
                    .OrderByDescending(h => h.DateCreated)
                    .FirstOrDefault();
            }
        }
    }
}
