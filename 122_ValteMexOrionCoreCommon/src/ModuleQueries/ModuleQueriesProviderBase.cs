/*
 * Supplies the default, empty query set for a module: each list getter returns a new empty
 * read-only list on every call, and the update-validation query is an empty string until a
 * subclass overrides it.
 */
namespace ValteMex.Orion.Core.Common.ModuleQueries
{
    using ValteMex.Orion.Core.Common.Models;

    using System.Collections.Generic;

    public abstract class ModuleQueriesProviderBase
    {
        public virtual IReadOnlyList<ElementCountQuery> ElementCountQueries
        {
            get => new List<ElementCountQuery>().AsReadOnly();
        }

        public virtual IReadOnlyList<AlertQueryDefinition> AlertQueryDefinitions
        {
            get => new List<AlertQueryDefinition>().AsReadOnly();
        }

        public virtual string ValidateUpdateNotification
        {
            get => string.Empty;
        }
    }
}
