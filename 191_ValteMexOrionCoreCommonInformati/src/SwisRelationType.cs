namespace ValteMex.Orion.Core.Common.InformationService
{

	/// <summary>
	/// Unknown is last and implicitly 3, so inserting a member before it would renumber it.
	/// </summary>
	public enum SwisRelationType
	{
		Hosting = 0,
		Reference,
		Reliance,
		Unknown
	}
}
