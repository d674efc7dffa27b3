/*
 * Records a shape resize as an undo step; apart from its name, all behaviour comes from
 * MoveElementsBaseCommand.
 */
using ValteMex.NTM.Client.NevronForm;

namespace ValteMex.NTM.Client.UndoRedo
{
    public class ResizeElementsCommand : MoveElementsBaseCommand
    {
        public static string Name => "Resize shape";

        public override string CommandName => Name;

        public ResizeElementsCommand(UserControlNevron userControlNevron)
            : base(userControlNevron)
        {
        }
    }
}
