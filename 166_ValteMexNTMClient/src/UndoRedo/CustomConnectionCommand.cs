/*
 * Records the creation of one custom connection between two ports as an undoable step. Undoing it
 * removes the connection and redoing it adds it back, both through the connection helpers of
 * CustomConnectionBaseCommand and the history service of the owning diagram control.
 */
using Nevron.Diagram;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UndoRedo
{
    public class CustomConnectionCommand : CustomConnectionBaseCommand
    {
        /// <summary>
        /// Shared label, also returned per instance by CommandName, so the name can be read without
        /// a command object.
        /// </summary>
        public static string Name => "Create custom connection";
        public override string CommandName => Name;


        public CustomConnectionCommand(MapData mapData, EdgeData edgeData, UserControlNevron userControlNevron,
            MapEntityManager mapEntityManager, NPathShape line, NPort fromShape, NPort toShape)
            : base(mapData, edgeData, userControlNevron, mapEntityManager, line, fromShape, toShape)
        {
        }

        public override void Undo()
        {
            Log.Debug("CustomConnectionCommand Undo begin");
            var history = UserControlNevron.HistoryService;
            RemoveConnection(history);
            Log.Debug("CustomConnectionCommand Undo end");
        }

        public override void Redo()
        {
            Log.Debug("CustomConnectionCommand Redo begin");
            var history = UserControlNevron.HistoryService;
            AddConnection(history);
            Log.Debug("CustomConnectionCommand Redo end");
        }
    }
}
