/*
 * Creates SWIS LINQ contexts in four ways: default, over a given connection proxy, for a named
 * user, or as system. The generic overloads return any SwisContext subtype instead of
 * CoreSwisContext.
 */
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.Orion.Core.Common.Swis
{
	public interface ISwisContextFactory
	{
		CoreSwisContext Create();
		CoreSwisContext Create(SwisConnectionProxy proxy);
		CoreSwisContext CreateForUser(string name);
		CoreSwisContext CreateSystem();

		T Create<T>() where T : SwisContext;
		T Create<T>(SwisConnectionProxy proxy) where T : SwisContext;
		T CreateForUser<T>(string name) where T : SwisContext;
		T CreateSystem<T>() where T : SwisContext;
	}
}
