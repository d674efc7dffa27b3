/*
 * Creates SWIS connections and LINQ contexts, either with the injected creator's default identity
 * or for a named user through SwisConnectionProxyPool.
 */
namespace ValteMex.Orion.LogMgmt.Common.Swis
{
	using System;
	using Orion.Core.Common.Swis;

	public class LogSwisConnectionFactory : ILogSwisConnectionFactory
	{
		private readonly ISwisConnectionProxyCreator swisCreator;

		public LogSwisConnectionFactory(ISwisConnectionProxyCreator swisCreator)
		{
            this.swisCreator = swisCreator ?? throw new ArgumentNullException(nameof(swisCreator));
		}

		public SwisConnectionProxy CreateConnection() => this.swisCreator.CreateSwisConnection();

		public SwisConnectionProxy CreateConnectionForUser(string username)
		{
			// Only the exact, case-sensitive name "SYSTEM" takes the default connection. Any other
			// name, including "system", goes to the per-user pool creator.
			if (username == "SYSTEM")
			{
				return this.CreateConnection();
			}

			return SwisConnectionProxyPool.GetCreatorForUser(username).CreateSwisConnection();
		}

		public LogSwisLinqContext CreateContext() => SwisContextFactory.CreateContext<LogSwisLinqContext>(this.CreateConnection());

		public LogSwisLinqContext CreateContextForUser(string username) => SwisContextFactory.CreateContext<LogSwisLinqContext>(this.CreateConnectionForUser(username));
	}
}
