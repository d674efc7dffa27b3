/*
 * Contract for a named command that can be undone and redone.
 */
namespace ValteMex.NTM.Client.UndoRedo
{
    public interface IUndoRedoCommand
    {
        string CommandName { get; }

        void Undo();
        void Redo();
    }
}
