/*
 * Holds the outcome of one schema resolve: the schema, the schema providers keyed by identity, and
 * the errors and warnings raised. Internal code gets the schema as its concrete type, while the
 * interface exposes it as ISchema.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ValteMex.Data.Entity.Resources;

namespace ValteMex.Data.Entity.SchemaModel
{
    public sealed class SchemaResolveResult : ISchemaResolveResult
    {
        private readonly IDictionary<string, ISchemaProvider> _providers;
        private readonly Schema _schema;
        private readonly List<SchemaError> _messages;

        internal SchemaResolveResult(Schema schema, IDictionary<string, ISchemaProvider> providers, IEnumerable<SchemaError> messages)
        {
            _schema = schema;
            _providers = providers;
            // Copies the messages into a new list, so later changes to the source sequence don't
            // alter the result.
            _messages = new List<SchemaError>(messages);
        }

        public ReadOnlyCollection<SchemaError> Messages { get { return _messages.AsReadOnly(); } }

        public IDictionary<string, ISchemaProvider> Providers { get { return _providers; } }

        ISchema ISchemaResolveResult.Schema { get { return this.Schema; } }

        internal Schema Schema { get { return _schema; } }
    }
}
