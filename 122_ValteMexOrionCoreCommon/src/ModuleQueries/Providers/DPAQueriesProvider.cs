/*
 * Exposes one empty element count entry and an update-notification check whose SWQL returns true
 * when any Orion.DPA.DpaServer row has a non-null RemoteSwis.InstanceSiteId; both are built once
 * through the query factory.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
	public class DPAQueriesProvider : ModuleQueriesProviderBase
	{
		public DPAQueriesProvider(IQueryFactory queryFactory)
		{
			ElementCountQueries = new List<ElementCountQuery> { queryFactory.CreateEmptyQueryElement() }.AsReadOnly();

            ValidateUpdateNotification = queryFactory.CreateValidateUpdateNotification("SELECT COUNT(dpaServer.DpaServerId) > 0 as cnt FROM Orion.DPA.DpaServer dpaServer WHERE dpaServer.RemoteSwis.InstanceSiteId IS NOT NULL");
        }

		public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
        public override string ValidateUpdateNotification { get; }
	}
}
