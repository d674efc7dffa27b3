namespace ValteMex.Orion.Core.Models.Interfaces
{
	/// <summary>
	/// A polling technology (exported through MEF) that discovery offers for the objects of one
	/// type, e.g. "Topology.L2" for discovered nodes.
	/// </summary>
	public interface ITechnology
	{
		string TechnologyID { get; }

		string DisplayName { get; }

		string Icon { get; }
	}

	/// <summary> A technology for the discovered objects of type <typeparamref name="TTarget"/>. </summary>
	public abstract class TechnologyBase<TTarget> : ITechnology where TTarget : IDiscoveredObject
	{
		public abstract string TechnologyID { get; }

		public abstract string DisplayName { get; }

		public abstract string Icon { get; }
	}
}
