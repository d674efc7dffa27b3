using System.Collections.Generic;
using System.Security.Principal;
using ValteMex.Data.Query;

namespace ValteMex.InformationService.Addons
{
    /// <summary>
    /// The information service as the host hands it to code running in its own process: queries
    /// return the engine's result reader; create, read, update and delete work on entity URIs.
    /// </summary>
    public interface IInProcessInformationService
    {
        IQueryResultReader Query(string query);

        /// <summary>
        /// Runs the query with its parameters under the given limitations, as the given user.
        /// </summary>
        IQueryResultReader Query(string query, IDictionary<string, object> parameters, ILimitationProvider limitationProvider, IIdentity identity);

        string Create(string entityType, IDictionary<string, object> properties);

        IDictionary<string, object> Read(string uri);

        void Update(string uri, IDictionary<string, object> propertiesToUpdate);

        void BulkUpdate(string[] uris, IDictionary<string, object> propertiesToUpdate);

        void Delete(string uri);

        void BulkDelete(string[] uris);

        T Invoke<T>(string entityName, string verbName, params object[] parameters);
    }
}
