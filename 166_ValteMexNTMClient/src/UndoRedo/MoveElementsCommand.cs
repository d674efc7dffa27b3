/*
 * The concrete move command named "Move elements"; the base constructor captures the moved shapes
 * from the latest undo transaction.
 */
namespace ValteMex.NTM.Client.UndoRedo
{
	using NevronForm;

	public class MoveElementsCommand : MoveElementsBaseCommand
	{
		public static string Name { get { return "Move elements"; } }
		public override string CommandName { get { return Name; } }
		public MoveElementsCommand(UserControlNevron userControlNevron) : base(userControlNevron) { }
	}
}
