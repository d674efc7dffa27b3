namespace ValteMex.Orion.Core.Common.InformationService
{

	/// <summary>
	/// Unknown is implicitly 3; members added after it keep the numbers of those before.
	/// </summary>
	public enum SwisRelationType
	{
		Hosting = 0,
		Reference,
		Reliance,
		Unknown,
		InheritanceRelation
	}
}
