using System.Collections.Generic;
using System.Data;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Proxy interface for direct access to Information Service.
    /// You should not normally need to use this interface, as it is only needed when you need to:
    /// - Query or modify Information Service directly and not through domain entities for some reason
    /// - Query or modify entities and their properties which are not domain entities.
    /// - Other functions, generally not domain entity related, e.g. Discovery
    /// </summary>
    [I18N]
    public interface IInformationServiceProxy
	{
        #region Query
        /// <summary>
        /// Executes a SWQL Query
        /// </summary>
        /// <param name="query">The SWQL query text</param>
        /// <returns>A System.Data.DataTable containing query results</returns>
		DataTable Query(string query);
        /// <summary>
        /// Parameter values are passed in the dictionary rather than placed into the query text.
        /// Keys are the parameter names the query refers to.
        /// </summary>
        DataTable Query(string query, IDictionary<string, object> parameters);
        /// <summary>
        /// Asks for the query to run in its own execution context; this overload sends no
        /// parameters.
        /// </summary>
        DataTable Query(string query, bool useSeparateExecutionContext);
        /// <summary>
        /// Combines query parameters with the separate execution context option.
        /// </summary>
        DataTable Query(string query, IDictionary<string, object> parameters, bool useSeparateExecutionContext);
        #endregion

        #region CRUD
        /// <summary>
        /// Creates a new entity and populates it with properties.
        /// </summary>
        /// <param name="entityType">The type of entity to create.</param>
        /// <param name="properties">The properties to initialize. Keys are property names and values are property values.</param>
        /// <returns>Returns the URI of the new entity.</returns>
        string Create(string entityType, IDictionary<string, object> properties);

        /// <summary>
        /// Reads an existing entity, and returns selected properties.
        /// </summary>
        /// <param name="uri">The URI of the entity.</param>
        /// <returns>Keys are property names, values are property values.</returns>
        IDictionary<string, object> Read(string uri);

        /// <summary>
        /// Modifies an existing entity.
        /// </summary>
        /// <param name="uri">The URI of the entity</param>
        /// <param name="propertiesToUpdate">Properties to be modified. Keys are property names, values are new property values.</param>
        void Update(string uri, IDictionary<string, object> propertiesToUpdate);

        /// <summary>
        /// Modifies a collection of existing entities.
        /// </summary>
        /// <param name="uris">The URIs of the entities</param>
        /// <param name="propertiesToUpdate">Properties to be modified for each of the entities. 
        /// Keys are property names, values are new property values.</param>
		void BulkUpdate(string[] uris, IDictionary<string, object> propertiesToUpdate);
        
        /// <summary>
        /// Deletes an entity.
        /// </summary>
        /// <param name="uri">The URI of the entity.</param>
        void Delete(string uri);

        /// <summary>
        /// Deletes an collection of entities.
        /// </summary>
        /// <param name="uris">The URIs of the entities.</param>
		void BulkDelete(string[] uris);
		#endregion
	}

    /// <summary>
    /// Information Service Orion core proxy
    /// </summary>
    public interface IInformationServiceProxy2 : IInformationServiceProxy, System.IDisposable
    {
        /// <summary>
        /// Invokes specified verb.
        /// </summary>
        T Invoke<T>(string entityName, string verbName, params object[] paramaters);
    }
}
