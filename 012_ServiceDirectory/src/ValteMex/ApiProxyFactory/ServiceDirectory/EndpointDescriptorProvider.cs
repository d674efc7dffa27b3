/*
 * Resolves a service directory query into a single endpoint descriptor. GetEndpointDescriptorAsync
 * forwards to DoQueryAsync. DoQueryAsync sends the query's service id, logical instance id and
 * property filters to the injected directory client and settles on one result. It then passes that
 * result and the query to the subclass's CreateEndpointDescriptor. A failure to settle on one
 * result surfaces as a TransientApiProxyException.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ValteMex.ApiProxyFactory.ServiceDirectory.Contract;
using ValteMex.Logging;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.ApiProxyFactory.ServiceDirectory
{
    public abstract class EndpointDescriptorProvider<TServiceDirectoryQuery> : IEndpointDescriptorProvider<TServiceDirectoryQuery>
        where TServiceDirectoryQuery : ServiceDirectoryQuery

    {
        private static readonly Log _log = new Log();

        private readonly IServiceDirectoryClient _serviceDirectoryClient;

        /// <summary>
        /// Called only after a non-null result has been chosen, so implementations always receive a
        /// non-null queryResult.
        /// </summary>
        protected abstract IEndpointDescriptor CreateEndpointDescriptor(TServiceDirectoryQuery serviceDirectoryQuery, QueryResult queryResult);

        protected EndpointDescriptorProvider(IServiceDirectoryClient serviceDirectoryClient)
        {
            _serviceDirectoryClient = serviceDirectoryClient ?? throw new ArgumentNullException(nameof(serviceDirectoryClient));
        }

        public async Task<IEndpointDescriptor> GetEndpointDescriptorAsync(TServiceDirectoryQuery serviceDirectoryQuery)
        {
            return await DoQueryAsync(serviceDirectoryQuery).ConfigureAwait(false);
        }

        protected async Task<IEndpointDescriptor> DoQueryAsync(TServiceDirectoryQuery serviceDirectoryQuery)
        {
            // The check avoids building the formatted query string when trace logging is off.
            if (_log.IsTraceEnabled)
            {
                _log.Trace("Querying the Service Directory with " + serviceDirectoryQuery.FormatLogMessage());
            }

            // The results are materialized into a list so the count can be tested and the same
            // results handed to the resolver.
            var queryResults = (await _serviceDirectoryClient.QueryAsync(
                serviceDirectoryQuery.ServiceId,
                serviceDirectoryQuery.ServiceLogicalInstanceId,
                serviceDirectoryQuery.ServiceInstancePropertyFilters).ConfigureAwait(false)).ToList();

            QueryResult queryResult = null;
            // Zero results leave queryResult null, and control falls through to the
            // no-valid-connection exception below.
            if (queryResults.Count == 1)
            {
                queryResult = queryResults[0];
            }
            else if (queryResults.Count > 1)
            {
                var ambiguousResultsResolverFunc = serviceDirectoryQuery.AmbiguousResultsResolver;

                // When there are several results and no resolver, the call fails instead of
                // picking one.
                if (ambiguousResultsResolverFunc == null)
                {
                    throw new TransientApiProxyException("Ambiguous query results received from " +
                                                         $"Service Directory for a service '{serviceDirectoryQuery.FormatLogMessage()}'.");
                }

                _log.Trace("Resolving ambiguous results from the Service Directory...");
                queryResult = ambiguousResultsResolverFunc.Invoke(queryResults);
            }

            // This is also reached when the resolver returns null, for example when it finds no
            // acceptable entry among three results.
            if (queryResult == null)
            {
                throw new TransientApiProxyException("No valid connection information received for " +
                                                     $"a service '{serviceDirectoryQuery.FormatLogMessage()}'.");
            }

            return CreateEndpointDescriptor(serviceDirectoryQuery, queryResult);
        }
    }
}
