/*
 * Groups several undo/redo commands into one command. It undoes them last to first and redoes them
 * first to last, and an empty container does nothing.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.NTM.Client.UndoRedo
{
	public class UndoRedoContainerCommand : IUndoRedoCommand
	{
		private readonly List<IUndoRedoCommand> _commands = new List<IUndoRedoCommand>();

		public string CommandName => "UndoRedo Container";

		public bool HasCommands => _commands.Any();

		public UndoRedoContainerCommand()
		{
		}

		public UndoRedoContainerCommand(List<IUndoRedoCommand> commands)
		{
			// Copies the references into its own list, so later changes to the caller's list do
			// not affect this container.
			_commands.AddRange(commands);
		}

		public void Undo()
		{
			for(var i = _commands.Count - 1; i >= 0; i--)
			{
				_commands[i].Undo();
			}
		}

		public void Redo()
		{
			for(var i = 0; i < _commands.Count; i++)
			{
				_commands[i].Redo();
			}
		}

		public void AddCommand(IUndoRedoCommand command)
		{
			_commands.Add(command);
		}
	}
}
