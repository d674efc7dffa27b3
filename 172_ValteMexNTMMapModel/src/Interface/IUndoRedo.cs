/*
 * Declares parameterless Undo and Redo operations for implementers to provide.
 */
namespace ValteMex.NTM.MapModel.Interface
{
    public interface IUndoRedo
    {
        void Undo();
        void Redo();
    }
}
