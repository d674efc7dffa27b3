/*
 * Builds a new execution context that joins the operation of an existing one: it reuses the
 * current context's operation id and operation token, or makes new ones when there is no current
 * context, and takes every other dependency from the arguments.
 */
using ValteMex.Data.Entity.SchemaModel;
using System.Collections.Generic;

namespace ValteMex.Data.Query
{
    class QueryExecutionContextBuilder : IQueryExecutionContextBuilder
    {
        public IQueryExecutionContext MakeContext(
            IQueryExecutionContext current,
            ISchema schema,
            IDataProviderCatalog dataProviderCatalog,
            ILimitationProvider limitationProvider,
            System.Security.Principal.IIdentity primaryIdentity,
            IAccessControlResolver accessControlResolver,
            string endpointName,
            IDictionary<string, object> parameters)
        {
            // With a null current context a new operation begins; either way the constructor still
            // gives the result its own execution id.
            var operationId = current != null ? current.OperationContextId : System.Guid.NewGuid();
            var operationToken = current != null ? current.OperationToken : null;
            // The token is never null past this line, and reusing it makes every context of one
            // operation lock on the same object for cancel and dispose.
            operationToken = operationToken ?? new object();

            return new QueryExecutionContext(
                operationToken, operationId,
                schema, dataProviderCatalog,
                limitationProvider, primaryIdentity,
                accessControlResolver, endpointName, parameters);
        }
    }
}
