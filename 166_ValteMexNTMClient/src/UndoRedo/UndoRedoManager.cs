/*
 * Keeps the application's own undo and redo stacks of commands alongside a Nevron document history
 * service. Adding a command clears both redo stacks. Undo and Redo move one command between the
 * stacks before running it, and IsUndoingOrRedoing is true only while that command runs.
 */
using System.Collections.Generic;
using System.Linq;
using Nevron.Diagram;
using Nevron.Dom;
using ValteMex.Logging;

namespace ValteMex.NTM.Client.UndoRedo
{
	public class UndoRedoManager
	{
		private Stack<IUndoRedoCommand> undoStack = new Stack<IUndoRedoCommand>();

		private Stack<IUndoRedoCommand> redoStack = new Stack<IUndoRedoCommand>();

		private NDocumentHistoryService historyService;

		private bool isUndoingOrRedoing;

		private static readonly Log Log = new Log();

		public int UndoStackCount => undoStack.Count;

		public bool IsUndoingOrRedoing => isUndoingOrRedoing;

		public int RedoStackCount => redoStack.Count;

		public string NextUndoCommandName => !undoStack.Any() ? string.Empty : undoStack.Peek().CommandName;

		public string NextRedoCommandName => !redoStack.Any() ? string.Empty : redoStack.Peek().CommandName;

		public UndoRedoManager(NDocumentHistoryService historyService)
		{
			this.historyService = historyService;
		}

		public void AddCommand(IUndoRedoCommand command)
		{
			undoStack.Push(command);
			// A new action invalidates everything undone so far. With undo [A, B] and redo [C],
			// adding D leaves undo [A, B, D] and an empty redo stack, so C can no longer be
			// redone.
			redoStack.Clear();
			// Nevron's own redo stack is cleared too, so its history cannot redo past the new
			// command either.
			historyService.RedoStack.Clear();

			Log.DebugFormat("UndoRedoManager.AddCommand {0}: UndoStack {1}, HistoryServices.UndoStack.Count {2}",
				command.CommandName, UndoStackCount, historyService.UndoStack.Count);
			System.Console.WriteLine($"UndoRedoManager.AddCommand {command.CommandName}: UndoStack {UndoStackCount}, HistoryServices.UndoStack.Count {historyService.UndoStack.Count}");
		}

		public void Undo()
		{
			if (!undoStack.Any())
			{
				return;
			}

			isUndoingOrRedoing = true; // every model/view change in Map during Undo/Redo performed through UndoRedoCommands, no Nevron commands should be triggered

			var comand = undoStack.Pop();
			// The command moves to the redo stack before it runs. With undo [A, B], Undo runs
			// B.Undo and leaves undo [A] and redo [B].
			redoStack.Push(comand);

			comand.Undo();

			isUndoingOrRedoing = false;

			Log.DebugFormat("UndoRedoManager.Undo {0}: UndoStack {1}, HistoryServices.UndoStack.Count {2}",
				comand.CommandName, UndoStackCount, historyService.UndoStack.Count);
			System.Console.WriteLine($"UndoRedoManager.Undo {comand.CommandName}: UndoStack {UndoStackCount}, HistoryServices.UndoStack.Count {historyService.UndoStack.Count}");
		}

		public void Redo()
		{
			if (!redoStack.Any())
			{
				return;
			}

			isUndoingOrRedoing = true;

			var command = redoStack.Pop();
			undoStack.Push(command);

			command.Redo();

			isUndoingOrRedoing = false;

			Log.DebugFormat("UndoRedoManager.AddCommand {0}: UndoStack {1}, HistoryServices.UndoStack.Count {2}",
				command.CommandName, UndoStackCount, historyService.UndoStack.Count);
			System.Console.WriteLine($"UndoRedoManager.AddCommand {command.CommandName}: UndoStack {UndoStackCount}, HistoryServices.UndoStack.Count {historyService.UndoStack.Count}");
		}

		public void Reset()
		{
			// Only this manager's stacks are cleared, and the history service's stacks are left as
			// they are.
			undoStack.Clear();
			redoStack.Clear();
		}

		public bool CanUndo()
		{
			return undoStack.Any();
		}

		public bool CanRedo()
		{
			return redoStack.Any();
		}
	}
}
