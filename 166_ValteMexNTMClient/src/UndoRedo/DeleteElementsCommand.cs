/*
 * A named undo/redo command for deleting elements that keeps a reference to the diagram control;
 * its Undo and Redo each write only a begin and an end debug entry to the log.
 */
using Nevron.Diagram;
using ValteMex.Logging;
using ValteMex.NTM.Client.NevronForm;

namespace ValteMex.NTM.Client.UndoRedo
{
	public class DeleteElementsCommand : IUndoRedoCommand
	{
		private static readonly Log Log = new Log();

		private UserControlNevron userControlNevron;
		/// <summary>
		/// The fixed command name, exposed statically and through CommandName.
		/// </summary>
		public static string Name { get { return "Delete elements"; } }
		public string CommandName { get { return Name; } }

		public DeleteElementsCommand(UserControlNevron userControlNevron)
		{
			this.userControlNevron = userControlNevron;
		}

		public void Undo()
		{
			Log.Debug("DeleteElementsCommand Undo begin");
			Log.Debug("DeleteElementsCommand Undo end");
		}

		public void Redo()
		{
			Log.Debug("DeleteElementsCommand Redo begin");
			Log.Debug("DeleteElementsCommand Redo end");
		}
	}
}
