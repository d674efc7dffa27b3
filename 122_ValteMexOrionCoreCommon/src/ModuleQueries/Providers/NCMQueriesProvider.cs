/*
 * Supplies one element-count query, "NCM.Nodes", counting rows of NCM.NodeProperties, with its
 * third argument produced by the token substitution wrapper once during construction.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class NCMQueriesProvider : ModuleQueriesProviderBase
    {
        public NCMQueriesProvider(IQueryFactory queryFactory, ITokenSubstitutionWrapper tokenSubstitutionWrapper)
        {
            // The token string goes to Parse exactly as written, and Parse is called once per
            // instance, not on each read of the property.
            ElementCountQueries = new List<ElementCountQuery>
            {
                queryFactory.CreateElementCountQuery("NCM.Nodes",
                    @"SELECT COUNT(1) as NCMNodes FROM NCM.NodeProperties", tokenSubstitutionWrapper.Parse("@{R=NCM.Strings;K=NCMXMLDATA_VM_01;E=xml}"))
            }.AsReadOnly();
        }

        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
    }
}
