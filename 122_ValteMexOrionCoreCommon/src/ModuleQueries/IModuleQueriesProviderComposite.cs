/*
 * Per-module query source: for a well-known module it returns element count queries, alert query
 * definitions and an update validation notification string.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries
{
    public interface IModuleQueriesProviderComposite
    {
        IReadOnlyList<ElementCountQuery> GetElementCountQueries(WellKnownModules module);

        IReadOnlyList<AlertQueryDefinition> GetAlertQueryDefinitions(WellKnownModules module);

        string GetValidateUpdateNotification(WellKnownModules module);
    }
}
