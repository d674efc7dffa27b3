using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using ValteMex.NTM.Client;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using Xunit;

namespace NTM.Tests
{
    /// <summary>
    /// The map's undo and redo (UserControlNevron.Undo/Redo): the diagram's history and the
    /// client's command stack move together, one step each.
    /// </summary>
    [Collection(ClientOpenMapTests.Collection)]
    public class ClientUndoRedoTests
    {
        [Fact]
        public void UndoAndRedoOfIconResizesKeepTheDiagramHistoryInStepWithTheCommands()
        {
            ClientReportsExportTests.OnOwnThread(() =>
            {
                using (var tab = new NTMTab())
                    UndoAndRedoOfIconResizes(tab.UserControlNevron);
            });
        }

        private static void UndoAndRedoOfIconResizes(UserControlNevron nevron)
        {
            // The main window's status bar and undo and redo buttons, which follow each step.
            nevron.UpdateStatusBar += () => { };
            nevron.UpdateUndoRedoButtons += () => { };
            nevron.MapEntity = new MapData { Name = "Office" };
            var nodes = new List<NodeData>
            {
                new NodeData { Id = 1, DiscoveryResult = new DiscoveredNodeEntry { NodeID = 1, IPAddress = IPAddress.Parse("127.0.0.1"), SysName = "core-sw", PrimaryRole = NodeRole.Switch } },
                new NodeData { Id = 2, DiscoveryResult = new DiscoveredNodeEntry { NodeID = 2, IPAddress = IPAddress.Parse("127.0.0.2"), SysName = "edge-rt", PrimaryRole = NodeRole.Router } }
            };
            nevron.MapEntity.Nodes.AddRange(nodes);
            var shapes = nevron.AddNodes(nodes);
            nevron.RefreshHistory();
            // The node menu's Restore Default Size, on one selected node.
            var restoreDefaultSize = typeof(UserControlNevron).GetMethod("RestoreDefaultSizeStripMenuItemClick", BindingFlags.Instance | BindingFlags.NonPublic);
            Action<int> resize = i =>
            {
                nevron.nDrawingView.Selection.SingleSelect(shapes[i]);
                restoreDefaultSize.Invoke(nevron, new object[] { null, EventArgs.Empty });
            };
            // Diagram undo and redo entries, then the commands' undo and redo entries.
            Func<int[]> stacks = () => new[] { nevron.HistoryService.UndoStack.Count, nevron.HistoryService.RedoStack.Count, nevron.UndoRedoManager.UndoStackCount, nevron.UndoRedoManager.RedoStackCount };

            resize(0);
            nevron.Undo();
            nevron.Redo();
            Assert.Equal(new[] { 1, 0, 1, 0 }, stacks());

            resize(1);
            nevron.Undo();
            Assert.Equal(new[] { 1, 1, 1, 1 }, stacks());
            nevron.Redo();
            Assert.Equal(new[] { 2, 0, 2, 0 }, stacks());
        }
    }
}
