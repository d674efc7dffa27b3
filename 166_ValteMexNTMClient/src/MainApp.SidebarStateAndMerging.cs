/*
 * Keeps the main form's sidebar trees in step with the open maps and merges discovery scan results
 * into map files. Before a tree is refilled, its expansion and check state is saved into the map
 * entity's SidebarState and loaded back afterwards, and the trees stay hidden while they refill.
 * Edits to node details go through NodeDetailsUpdateAction, which records undo commands, refills
 * the affected trees and marks the node dirty in the other tabs. Scan results are merged either
 * through a result dialog (manual) or directly under a lock (automatic). In both cases the maps
 * and history are refreshed afterwards and a core update is sent when the license and profile
 * allow it.
 */
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinTree;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer.Jobs.MergingJobResults;
using ValteMex.NTM.Client.Controller;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NetworkScan;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Client.UserControls.SidebarControls;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.NTM.NAIntegrationLogic.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ValteMex.NTM.Client
{
	public partial class MainApp : Form
	{
		/// <summary>
		/// Opens the map database, reads every custom property and gives each node's discovery
		/// result the properties whose NetObjectId equals its NodeID. For example, properties for
		/// ids 5, 5 and 7 give node 5 two entries and node 9 an empty list, not null.
		/// </summary>
		private void UpdateDiscoveryNodesCustomProperties(MapData map)
		{
			// The password is fetched through a delegate from the credentials cache, and the
			// connection is disposed when the block ends.
			using (SQLiteConnectionProvider conProvider = new SQLiteConnectionProvider(map.MapPath, string.Empty, () => CredentialsCache.Instance.GetMapPassword(map.MapPath)))
			{
				DirectDataAccessorsFactory accessorsFactory = new DirectDataAccessorsFactory();
				accessorsFactory.Initialize(new DefaultStorage(conProvider));
				List<CustomProperty> customPropertiesFromDB = accessorsFactory.GetDataAccessor<ICustomPropertiesDataAccessor>().GetCustomProperties();
				// Nodes without a discovery result are skipped, so their CustomProperties stay
				// untouched.
				foreach (DiscoveredNodeEntry node in from i in map.Nodes
													 where i.DiscoveryResult != null
													 select i.DiscoveryResult)
				{
					// Each node's list is replaced, not merged, by filtering the full property
					// list again for that node.
					node.CustomProperties = (from x in customPropertiesFromDB
											 where x.NetObjectId == node.NodeID
											 select x).ToList();
				}
			}
		}

		/// <summary>
		/// Applies a node-details edit to the map and sidebars. changedProperties holds property
		/// names such as "Name", "NodeRole" and "CustomProp", and these select which trees are
		/// rebuilt.
		/// </summary>
		private void NodeDetailsUpdateAction(List<string> changedProperties, NodeData node = null,
			NodeRole prevNodeRole = NodeRole.None, MapEndPoint mapEndPoint = null)
		{
			UserControlNevron.HistoryService.Pause();

			var selected = UserControlNevron
				.nDrawingView
				.Selection
				.Nodes
				.Filter(NFilters.Shape2D)
				.OfType<NRectangleShape>()
				.ToList();

			// Nothing to update when no rectangle shape is selected and no node was passed in;
			// history is resumed before leaving so it is not left paused.
			if (!selected.Any() && node == null)
			{
				UserControlNevron.HistoryService.Resume();
				return;
			}

			// Tree state is captured before the refill below so LoadSidebarStateFromMapEntity can
			// restore it afterwards.
			SaveSidebarStateToMapEntity(true);

			UserControlNevron.UpdateNodeDetails(selected);

			isSingleNodeUpdating = true;

			// These two BeginInit calls are closed by EndInit in reverse order after the tree
			// refresh.
			UserControlNevron.NDrawDocument.BeginInit();
			UserControlNevron.nDrawingView.BeginInit();
			// A role change is recorded for undo only when the node is known and no undo is
			// running, so undoing a role change does not record a new command. A null PrimaryRole
			// is stored as NodeRole.None.
			if (changedProperties.Contains("NodeRole") && node != null && !UserControlNevron.IsUndoInProgress)
			{
				var changeNodeRoleCommand = new ChangeNodeRoleCommand(UserControlNevron, prevNodeRole,
					node.DiscoveryResult.PrimaryRole ?? NodeRole.None, node);
				UserControlNevron.UndoRedoManager.AddCommand(changeNodeRoleCommand);
				UserControlNevron.AddDummyTransaction(changeNodeRoleCommand.CommandName);
			}

			// A name or role change rebuilds both network trees. A custom-property change rebuilds
			// only the discovered nodes tree. Only a role change also recalculates end points in
			// all tabs.
			if (changedProperties.Contains("Name") || changedProperties.Contains("NodeRole"))
			{
				discoveredNodesSidebarView.HideTree();
				nodesShortcutsSidebarView.HideTree();

				discoveredNodesSidebarView.FillTree(UserControlNevron.MapEntity, _nodesDrapDropManager.Nodes);
				nodesShortcutsSidebarView.FillTree(UserControlNevron.MapEntity, _nodesDrapDropManager.Nodes);
				LoadSidebarStateFromMapEntity(UserControlNevron.MapEntity.SidebarState);

				discoveredNodesSidebarView.ShowTree();
				nodesShortcutsSidebarView.ShowTree();

				if (changedProperties.Contains("NodeRole"))
				{
					UserControlNevron.RaiseRecalculateEndPointsForAllTabs();
				}
			}
			else if (changedProperties.Contains("CustomProp"))
			{
				discoveredNodesSidebarView.HideTree();

				discoveredNodesSidebarView.FillTree(UserControlNevron.MapEntity, _nodesDrapDropManager.Nodes);
				LoadSidebarStateFromMapEntity(UserControlNevron.MapEntity.SidebarState);

				discoveredNodesSidebarView.ShowTree();
			}

			UserControlNevron.nDrawingView.EndInit();
			UserControlNevron.NDrawDocument.EndInit();

			UserControlNevron.UpdateSelection();
			isSingleNodeUpdating = false;

			UserControlNevron.HistoryService.Resume();
			UpdateUndoRedoButtons();

			// Reads the active tab's form, so an active tab is required here.
			NTMTab currentTab = (NTMTab)(tabbedMdiManager.ActiveTab.Form);
			// The first selected shape wins; the node argument is used only when no shape is
			// selected.
			DiscoveredNodeEntry discoveryResult = selected.Select(x => x.NodeData().DiscoveryResult).FirstOrDefault() ?? node?.DiscoveryResult;
			if (discoveryResult != null)
			{
				// Marks the node dirty in every other NTMTab. An existing entry gains only the
				// names it lacks, so ["Name"] plus a change of ["Name","NodeRole"] becomes
				// ["Name","NodeRole"] without duplicates.
				foreach (MdiTabGroup tabGroup in tabbedMdiManager.TabGroups)
				{
					foreach (MdiTab tab in tabGroup.Tabs)
					{
						if (tab.Form is NTMTab form && form != currentTab)
						{
							if (form.UserControlNevron.DirtyNodes.ContainsKey(discoveryResult.NodeID))
							{
								form.UserControlNevron.DirtyNodes[discoveryResult.NodeID].AddRange(changedProperties.Except(form.UserControlNevron.DirtyNodes[discoveryResult.NodeID]));
							}
							else
							{
								form.UserControlNevron.DirtyNodes[discoveryResult.NodeID] = changedProperties;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The shortcuts tree state is nested in ShortcutsStateList of the network tree state, and
		/// LoadSidebarStateFromMapEntity reads it back from there.
		/// </summary>
		private void SaveSidebarStateToMapEntity(bool onlyVisibleNetworkTreeNodes)
		{
			var networkTreeViewState = discoveredNodesSidebarView.GetTreeState(onlyVisibleNetworkTreeNodes);
			networkTreeViewState.ShortcutsStateList = nodesShortcutsSidebarView.GetTreeState(onlyVisibleNetworkTreeNodes);

			UserControlNevron.MapEntity.SidebarState.NetworkTreeViewState = networkTreeViewState;
			UserControlNevron.MapEntity.SidebarState.NodeDisplayOptionsState = nodeDisplayOptionsSidebarView.GetTreeState();
			UserControlNevron.MapEntity.SidebarState.EdgeDisplayOptionsState = edgeDisplayOptionsSidebarView.GetTreeState();
		}

		private void SetDefaultDisplayOptionsState()
		{
			nodeDisplayOptionsSidebarView.SetDefaultState();
			edgeDisplayOptionsSidebarView.SetDefaultState();
		}

		/// <summary>
		/// Does nothing while skipFillTree is set. A null map fills both network trees with an
		/// empty MapData and returns without restoring state. Otherwise the trees are hidden,
		/// refilled, given back their saved state and shown again inside a drawing-view init block.
		/// </summary>
		private void FillMapTree(MapData mapData, bool onlyUpdateChecks = false)
		{
			if (skipFillTree)
			{
				return;
			}

			if (mapData == null)
			{
				discoveredNodesSidebarView.FillTree(new MapData(), _nodesDrapDropManager.Nodes);
				nodesShortcutsSidebarView.FillTree(new MapData(), _nodesDrapDropManager.Nodes);
				return;
			}
			UserControlNevron.nDrawingView.BeginInit();
			HideSidebarTrees();

			discoveredNodesSidebarView.FillTree(mapData, _nodesDrapDropManager.Nodes, onlyUpdateChecks);
			// The shortcuts tree is left as it is while skipFillShortcutsTree is set; the loading
			// of state below checks the same flag.
			if (!skipFillShortcutsTree)
			{
				nodesShortcutsSidebarView.FillTree(mapData, _nodesDrapDropManager.Nodes, onlyUpdateChecks);
			}
			LoadSidebarStateFromMapEntity(mapData.SidebarState);

			ShowSidebarTrees();
			UserControlNevron.nDrawingView.EndInit();

			UserControlNevron.UpdateSelection();
		}

		private void ShowSidebarTrees()
		{
			discoveredNodesSidebarView.ShowTree();
			nodesShortcutsSidebarView.ShowTree();
			nodeDisplayOptionsSidebarView.UltraTree.Show();
			edgeDisplayOptionsSidebarView.UltraTree.Show();
		}

		private void HideSidebarTrees()
		{
			discoveredNodesSidebarView.HideTree();
			nodesShortcutsSidebarView.HideTree();
			nodeDisplayOptionsSidebarView.UltraTree.Hide();
			edgeDisplayOptionsSidebarView.UltraTree.Hide();
		}

		/// <summary>
		/// Returns before touching any tree when no network tree state was saved, so the display
		/// option trees also keep their current state.
		/// </summary>
		private void LoadSidebarStateFromMapEntity(SidebarState sidebarState)
		{
			if (sidebarState.NetworkTreeViewState == null)
			{
				return;
			}

			discoveredNodesSidebarView.SetTreeState(sidebarState.NetworkTreeViewState);
			if (!skipFillShortcutsTree)
			{
				nodesShortcutsSidebarView.SetTreeState(sidebarState.NetworkTreeViewState.ShortcutsStateList);
			}

			// The custom properties tree is updated before the node display state is applied, so
			// the saved state can reach its nodes.
			UpdateCustomPropertiesTree();

			nodeDisplayOptionsSidebarView.SetTreeState(sidebarState.NodeDisplayOptionsState);

			// Children of the "CustomProperties" node are enabled only when that node is fully
			// checked. Unchecked or indeterminate leaves all of them disabled.
			int childIndex = nodeDisplayOptionsSidebarView.UltraTree.Nodes.IndexOf("CustomProperties");
			if (childIndex >= 0)
			{
				UltraTreeNode customProperties = nodeDisplayOptionsSidebarView.UltraTree.Nodes.GetItem(childIndex);
				if (customProperties != null)
				{
					foreach (UltraTreeNode node in customProperties.Nodes)
					{
						node.Enabled = customProperties.CheckedState == CheckState.Checked;
					}
				}
			}

			edgeDisplayOptionsSidebarView.SetTreeState(sidebarState.EdgeDisplayOptionsState);
		}

		/// <summary>
		/// Locks the map file for as long as the modal scan dialog is open and unlocks it once the
		/// dialog closes.
		/// </summary>
		private void RunDiscovery(IInitDataForScene dataToModify, Guid jobGuid, string clientMapPath)
		{
			DiscoverySettingsList.Add(dataToModify);
			JobProfile jobProfile = DiscoveryProfileHelper.GetProfile(clientMapPath);
			FileLockHelper.Lock(clientMapPath);
			if (tabbedMdiManager.ActiveTab == null)
			{
				UpdateStatusBarForScanning();
			}
			ScanProgressDialog scanProgressDialog = new ScanProgressDialog(jobGuid, ScanType.NewScan, jobProfile.DiscoverySavingMode)
			{
				UpdateStatusBarInCancellationTime = UpdateStatusBarForDiscoveryCancellation,
				UpdateStatusBarAfterCancellation = (GetTabsCount() > 0) ? UpdateStatusBarForActiveMap : UpdateStatusBarForEmptyWindow,
				Owner = this
			};
			scanProgressDialog.ShowDialog();
			FileLockHelper.Unlock(clientMapPath);
			// A scheduled job result is merged automatically into clientMapPath; its password is
			// cached first so the result file can be opened.
			if (scanProgressDialog.ScheduledJobResult != null)
			{
				CredentialsCache.Instance.SaveNewPassword(scanProgressDialog.ScheduledJobResult.FileName, scanProgressDialog.ScheduledJobResult.Password);
				RunNowAutomaticMergingDiscoveryResults(scanProgressDialog.ScheduledJobResult.FileName, clientMapPath, ScanType.NewScan, true);
				SetMainAppTitle(clientMapPath);
			}
		}

		private void DeleteSelectedNodesFromMap()
		{
			// Deletion is skipped while the map search box is active or the zoom field has focus.
			if (UserControlNevron != null && !mapSearchBox.IsActive && !zoomValue.Focused)
			{
				UserControlNevron.DeleteSelectedNodes();
			}
		}


		/// <summary>
		/// If map is current than we have to update all referencies from old objects onto new, recreated for merging
		/// </summary>
		/// <param name="updateData"></param>
		private void UpdateMapEntitiesData(MapData updateData)
		{
			UserControlNevron.UpdateMapEntitiesData(updateData);
		}

		private void StartNewScanDb(string path)
		{
			NTMApplication.RunNewMainApp(path);
		}

		/// <summary>
		/// Shows the scan result dialog with callbacks into this form for drawing, tree filling and
		/// status updates. isScanResultDialogActive is true only while the dialog is open.
		/// </summary>
		private void RunManualMergingDiscoveryResults(string newMapPath, string oldMapPath, ScanType scanType,
			bool dontUpdateCustomProps = true)
		{
			try
			{
				NetworkScanResults networkScanResult = new NetworkScanResults(newMapPath, oldMapPath, scanType, dontUpdateCustomProps);
				networkScanResult.FillDiagramAction = DrawMap;
				networkScanResult.AddMissingVlanLabels = AddMissingVlanLabels;
				networkScanResult.FillMapTreeAction = FillMapTree;
				networkScanResult.UpdateMapEntitiesDataAction = UpdateMapEntitiesData;
				networkScanResult.UpdateStatusBarAction = UpdateStatusBarForMerging;
				networkScanResult.DeleteNodeBackground = UserControlNevron.DeleteNodeBackground;
				networkScanResult.ZoomOnNodeAction = ZoomOnNode;
				isScanResultDialogActive = true;
				DialogResult result = networkScanResult.ShowDialog();
				isScanResultDialogActive = false;
				// On OK the new scan file is deleted. A new scan with no map open then opens the
				// old map in a new main app and returns before the history and core updates.
				if (result == DialogResult.OK)
				{
					CleanUpHelper.DeleteSpecificMap(newMapPath);
					if (scanType.Equals(ScanType.NewScan) && string.IsNullOrEmpty(CurrentMapPath))
					{
						StartNewScanDb(oldMapPath);
						return;
					}
					else
					{
						DrawMapHistoryForActiveTab();
					}
				}
				else if (!scanType.Equals(ScanType.Scheduled))
				{
					CleanUpHelper.DeleteSpecificMap(newMapPath);
				}

				UpdateLatestHistory(UserControlNevron.MapEntity);
				UpdateStatusBarForActiveMap();
				UserControlNevron.RefreshHistory();
				UpdateUndoRedoButtons();

				SendCoreUpdate(oldMapPath);
			}
			catch (Exception ex)
			{
				Log.Error("Error has occurred during saving job results: ", ex);
				MessageBox.Show(Resources.LSGUICODE_AK0_1, Resources.LSGUICODE_VB0_8, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Sends nothing unless the license allows it and the map's profile has core server
		/// connection details. The proxy file path is the map path with the map extension replaced
		/// by the proxy extension.
		/// </summary>
		private void SendCoreUpdate(string mapPath)
		{
			if (!LicenseHelper.AllowedByLicense())
			{
				return;
			}

			COREConnectionDetails coreServerConnectionDetails = DiscoveryProfileHelper.GetCoreServerConnectionDetails(mapPath);
			if (coreServerConnectionDetails != null)
			{
				string proxyFileName = mapPath.Replace(DataSettings.MapFileExtension, TransferHelper.ProxyFileExtesion);

				ProcessNAExport(proxyFileName, null, coreServerConnectionDetails);
			}
		}

		private void DrawMapHistoryForSelectedTab(NTMTab tab)
		{
			tab.DrawMapNotificationBar();
		}

		private void DrawMapHistoryForActiveTab()
		{
			DrawMapHistoryForSelectedTab(tabbedMdiManager.ActiveTab.Form as NTMTab);
		}

		/// <summary>
		/// The whole merge runs under syncRootForDiscovery, so two automatic merges cannot run at
		/// once.
		/// </summary>
		private void RunAutomaticMergingDiscoveryResults(string mapPath, bool dontUpdateCustomProps)
		{
			lock (syncRootForDiscovery)
			{
				try
				{
					_copyPasteEventArgs = null;

					string newMapPath;
					using (SQLiteConnectionProvider conProvider = new SQLiteConnectionProvider(mapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapPath)))
					{
						DirectDataAccessorsFactory accessorsFactory = new DirectDataAccessorsFactory();
						accessorsFactory.Initialize(new DefaultStorage(conProvider));

						IJobProfileDataAccessor jobProfileDataAccessor = accessorsFactory.GetDataAccessor<IJobProfileDataAccessor>();
						// Takes the first profile; with no profile First throws, and the catch
						// below reports the error.
						JobProfile jobProfile = jobProfileDataAccessor.GetProfiles().First();
						newMapPath = jobProfile.LatestJobResult;
						// The latest result path is cleared and stored before it is checked, so
						// each job result is merged at most once.
						jobProfile.LatestJobResult = null;
						jobProfileDataAccessor.StoreProfiles(new List<JobProfile> { jobProfile });
						if (string.IsNullOrEmpty(newMapPath))
						{
							return;
						}
						// The new result file is opened with the password of the target map.
						using (SQLiteConnectionProvider newConProvider = new SQLiteConnectionProvider(newMapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapPath)))
						{
							MergingDiscoveryResults mdr = new MergingDiscoveryResults(newConProvider, conProvider);
							mdr.MergeMapFiles();
							mdr.SaveResults(false, true, !dontUpdateCustomProps);
						}
						UserControls.MapNotificationBar.NotificationBarMessageRejection1Helper.RemoveProfileId(
							jobProfile.Id.ToString());
					}
					_sharedDiscoveryNodes = null;
					// All maps and the shared discovery nodes are rebuilt from the merged file;
					// drag and drop then uses the new node list.
					List<MapData> maps = MapController.GenerateAllMapData(mapPath, out _sharedDiscoveryNodes, true);
					_nodesDrapDropManager.Nodes = _sharedDiscoveryNodes;

					if (maps == null)
					{
						return;
					}

					// GetNextTab(true) wraps around, so the loop visits every tab once, starting
					// and ending at the active tab. Each tab whose map is among the rebuilt ones
					// is redrawn with its own control set as UserControlNevron.
					MdiTab activeTab = tabbedMdiManager.ActiveTab;
					do
					{
						UserControlNevron = ((NTMTab)activeTab.Form).UserControlNevron;
						UserControlNevron.SharedDiscoveryNodes = _sharedDiscoveryNodes;
						MapData mapData = maps.FirstOrDefault(i => i.ID == UserControlNevron.MapEntity.ID);
						if (mapData != null)
						{
							DrawMap(mapData, false, false, activeTab);
						}
						activeTab = activeTab.GetNextTab(true);
					} while (activeTab != tabbedMdiManager.ActiveTab);
					// After the loop activeTab is the active tab again, so UserControlNevron
					// points back to its control before the tree is filled.
					UserControlNevron = ((NTMTab)activeTab.Form).UserControlNevron;
					FillMapTree(UserControlNevron.MapEntity);

					SendCoreUpdate(mapPath);
					SetNodesMergedStatusToKnown(mapPath, mapPath);
				}
				catch (Exception ex)
				{
					Log.Error("Error has occurred during saving job results: ", ex);
					MessageBox.Show(Resources.LSGUICODE_AK0_1, Resources.LSGUICODE_VB0_8, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}
	}
}
