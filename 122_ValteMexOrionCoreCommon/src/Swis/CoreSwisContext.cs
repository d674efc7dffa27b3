using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.Orion.Core.Common.Swis
{
	/// <summary>
	/// The SWIS LINQ context that Core code queries (Orion_Sites and the other OLM entity sets).
	/// SwisContextFactory builds it over a SwisLinqProxy.
	/// </summary>
	public class CoreSwisContext : OLMSwisContext
	{
		public CoreSwisContext(ILinqProxy proxy) : base(proxy) { }

		public CoreSwisContext(LinqProxy proxy) : base(proxy) { }
	}
}
