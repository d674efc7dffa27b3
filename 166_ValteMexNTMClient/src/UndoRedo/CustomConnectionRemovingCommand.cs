/*
 * Mirrors the custom connection creation step for the removal of one connection. Redoing the step
 * removes the connection again and undoing it restores it, using the same inherited AddConnection
 * and RemoveConnection helpers with the directions swapped.
 */
using Nevron.Diagram;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UndoRedo
{
    public class CustomConnectionRemovingCommand : CustomConnectionBaseCommand
    {
        public static string Name => "Custom connection removing";
        public override string CommandName => Name;

        public CustomConnectionRemovingCommand(MapData mapData, EdgeData edgeData, UserControlNevron userControlNevron,
            MapEntityManager mapEntityManager, NPathShape line, NPort fromShape, NPort toShape)
            : base(mapData, edgeData, userControlNevron, mapEntityManager, line, fromShape, toShape)
        {
        }

        /// <summary>
        /// Undo restores the connection that the removal took away, so AddConnection runs here
        /// rather than in Redo.
        /// </summary>
        public override void Undo()
        {
            Log.Debug("CustomConnectionRemovingCommand Undo begin");
            var history = UserControlNevron.HistoryService;
            AddConnection(history);
            Log.Debug("CustomConnectionRemovingCommand Undo end");
        }

        public override void Redo()
        {
            Log.Debug("CustomConnectionRemovingCommand Redo begin");
            var history = UserControlNevron.HistoryService;
            RemoveConnection(history);
            Log.Debug("CustomConnectionRemovingCommand Redo end");
        }
    }
}
