/*
 * Supplies one element-count query, "SCM.NodeConfigs", counting enabled rows of
 * Orion.SCM.ServerConfiguration, with its third argument resolved through the token substitution
 * wrapper during construction.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class SCMQueriesProvider : ModuleQueriesProviderBase
    {
        public SCMQueriesProvider(IQueryFactory queryFactory, ITokenSubstitutionWrapper tokenSubstitutionWrapper)
        {
            // COUNT(*) counts every row with Enabled = 1; rows holding any other value or NULL
            // there are left out.
            ElementCountQueries = new List<ElementCountQuery>
            {
                queryFactory.CreateElementCountQuery("SCM.NodeConfigs",
                    @"SELECT COUNT(*) AS SCMNodes FROM Orion.SCM.ServerConfiguration WHERE Enabled = 1", tokenSubstitutionWrapper.Parse("@{R=SCM.Strings;K=Licensing_Element_DisplayName;E=xml}"))
            }.AsReadOnly();
        }

        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
    }
}
