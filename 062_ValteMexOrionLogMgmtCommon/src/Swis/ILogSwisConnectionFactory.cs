/*
 * Creates SWIS connections and LINQ contexts, each either by default or for a named user.
 */
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.LogMgmt.Common.Swis
{
	public interface ILogSwisConnectionFactory
	{
		SwisConnectionProxy CreateConnection();
		SwisConnectionProxy CreateConnectionForUser(string username);
		LogSwisLinqContext CreateContext();
		LogSwisLinqContext CreateContextForUser(string username);
	}
}
