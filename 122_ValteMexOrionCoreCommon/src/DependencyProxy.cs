/*
 * Wraps an information-service proxy to read, create, update and delete Orion.Dependencies
 * records. The constructor opens one proxy, chosen by the calling thread's principal, and each
 * instance method reuses it until Dispose releases it. Public operations pass any exception to the
 * injected handler and then rethrow it, so the handler only observes failures. Before saving,
 * UpdateDependency fills in a missing parent or child entity type or object id. It resolves these
 * from the endpoint URI, first through System.ManagedEntity and then through the entity's own key
 * column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Models;

namespace ValteMex.Orion.Core.Common
{
    public class DependencyProxy : IDependencyProxy, IDisposable
    {
        /// <summary>
        /// Marker for an entity type that could not be resolved; UpdateDependency treats it like an
        /// empty type and re-resolves from the URI, and the resolver returns it when the lookup
        /// fails.
        /// </summary>
        public static readonly string DEPENDENCY_ENTITYTYPE_DEFAULT = "UNKNOWN";
        private static readonly ValteMex.Logging.Log _log = new ValteMex.Logging.Log();

        private readonly HandleBusinessLayerException _exceptionHandler;
        /// <summary>
        /// Created once in the constructor and disposed by Dispose; every instance query and
        /// invocation in this class goes through it.
        /// </summary>
        private IInformationServiceProxy2 _proxy;

        public DependencyProxy(HandleBusinessLayerException exceptionHandler)
        {
            // A null handler falls back to logging the exception, so the catch blocks can always
            // call _exceptionHandler without a null check.
            _exceptionHandler = exceptionHandler ?? (ex => _log.Error(ex));
            // The proxy identity is fixed here from the thread principal at construction time, not
            // per call.
            _proxy = GetSwisProxy();
        }

        public DependencyProxy() : this(ex => _log.Error(ex))
        {
        }

        public Int32 DeleteDependencies(List<Int32> listIds)
        {
            try
            {
                // Sends the ids as an array argument and returns the service's integer result; a
                // null list makes ToArray throw inside the try, so that failure also reaches the
                // handler.
                return _proxy.Invoke<Int32>("Orion.Dependencies", "RemoveDependencies", listIds.ToArray());
            }
            catch (Exception ex)
            {
                _exceptionHandler(ex);
                // A bare throw keeps the original stack trace after the handler has seen the
                // exception.
                throw;
            }
        }

        public Int32 DeleteIgnoredAutoDependencies(List<Int32> listIds)
        {
            try
            {
                // Same handle-and-rethrow pattern as DeleteDependencies, against the entity that
                // holds ignored auto dependencies.
                return _proxy.Invoke<Int32>("Orion.DeletedAutoDependencies", "RemoveIgnoredAutoDependencies", listIds.ToArray());
            }
            catch (Exception ex)
            {
                _exceptionHandler(ex);
                throw;
            }
        }

        public Dependency GetDependency(Int32 id)
        {
            try
            {
                const string query = @"SELECT DependencyId, Name, ParentUri, ChildUri, LastUpdateUTC, AutoManaged, EngineID, Category, ParentEntityType, ParentNetObjectID, ChildEntityType, ChildNetObjectID, IncludeInStatusCalculation, Description, Owner, FoundAsAutoManaged
FROM Orion.Dependencies
WHERE DependencyId = @dependencyId";

                // The id is bound as a query parameter rather than spliced into the query text.
                var parameters = new PropertyBag { { "dependencyId", id } };

                using (var table = _proxy.Query(query, parameters))
                {
                    if (table.Rows.Count > 0)
                    {
                        // Only the first row is mapped, and any further rows are ignored. A DBNull
                        // in a numeric, date or boolean column makes its Convert call throw, which
                        // goes to the handler and is rethrown.
                        return new Dependency
                        {
                            Id = Convert.ToInt32(table.Rows[0]["DependencyId"]),
                            Name = table.Rows[0]["Name"].ToString(),
                            ParentUri = table.Rows[0]["ParentUri"].ToString(),
                            ChildUri = table.Rows[0]["ChildUri"].ToString(),
                            LastUpdateUTC = Convert.ToDateTime(table.Rows[0]["LastUpdateUTC"]),
                            AutoManaged = Convert.ToBoolean(table.Rows[0]["AutoManaged"]),
                            EngineID = Convert.ToInt32(table.Rows[0]["EngineID"]),
                            Category = Convert.ToInt32(table.Rows[0]["Category"]),
                            ParentEntityType = table.Rows[0]["ParentEntityType"].ToString(),
                            ParentNetObjectID = Convert.ToInt32(table.Rows[0]["ParentNetObjectID"]),
                            ChildEntityType = table.Rows[0]["ChildEntityType"].ToString(),
                            ChildNetObjectID = Convert.ToInt32(table.Rows[0]["ChildNetObjectID"]),
                            IncludeInStatusCalculation = Convert.ToBoolean(table.Rows[0]["IncludeInStatusCalculation"]),
                            Description = table.Rows[0]["Description"].ToString(),
                            Owner = table.Rows[0]["Owner"].ToString(),
                            FoundAsAutoManaged = Convert.ToBoolean(table.Rows[0]["FoundAsAutoManaged"])
                        };
                    }
                }
                // No matching row yields null rather than an exception, so callers must check the
                // result.
                return null;
            }
            catch (Exception ex)
            {
                _exceptionHandler(ex);
                throw;
            }
        }

        public void UpdateDependency(Dependency dependency)
        {
            try
            {
                //sometimes Dependency object comes partialy filled, so we have to take the missing data from other propreties..
                int parentNetObjectId = dependency.ParentNetObjectID;
                int childNetObjectId = dependency.ChildNetObjectID;
                string parentEntityType = dependency.ParentEntityType;
                string childEntityType = dependency.ChildEntityType;

                // Resolution runs when the type is empty, equals the UNKNOWN marker, or the id is
                // not positive. It replaces both values together, so a known type with id 0 is
                // re-read from ParentUri and may come back as UNKNOWN with -1 if the URI lookup
                // fails.
                if (String.IsNullOrEmpty(parentEntityType) || parentEntityType.Equals(DEPENDENCY_ENTITYTYPE_DEFAULT) || parentNetObjectId <= 0)
                    parentEntityType = DependencyProxy.GetEntityTypeAndNetObjectIdFromUri(_proxy, _log, dependency.ParentUri, out parentNetObjectId);

                // Same rule for the child endpoint, resolved from ChildUri independently of the
                // parent.
                if (String.IsNullOrEmpty(childEntityType) || childEntityType.Equals(DEPENDENCY_ENTITYTYPE_DEFAULT) || childNetObjectId <= 0)
                    childEntityType = DependencyProxy.GetEntityTypeAndNetObjectIdFromUri(_proxy, _log, dependency.ChildUri, out childNetObjectId);

                // Only these properties are written; Id, EngineID, Category and LastUpdateUTC on
                // the Dependency object are not sent on either update or create.
                var properties = new PropertyBag
                                     {
                                         {"Name", dependency.Name},
                                         {"ParentUri", dependency.ParentUri},
                                         {"ChildUri", dependency.ChildUri},
                                         {"AutoManaged", dependency.AutoManaged},
                                         {"IncludeInStatusCalculation", dependency.IncludeInStatusCalculation},
                                         {"ParentEntityType", parentEntityType},
                                         {"ParentNetObjectID", parentNetObjectId},
                                         {"ChildEntityType", childEntityType},
                                         {"ChildNetObjectID", childNetObjectId},
                                         {"Description", dependency.Description},
                                         {"Owner", dependency.Owner},
                                         {"FoundAsAutoManaged", dependency.FoundAsAutoManaged}
                                     };

                // A positive Id means an existing record updated through its URI; zero or a
                // negative Id creates a new record.
                if (dependency.Id > 0)
                {
                    var uri = GetDependencyUri(dependency.Id);
                    if (string.IsNullOrEmpty(uri))
                    {
                        // This can happen if the dependency was removed between the retrieval and update calls.
                        // This is expected behavior, so there's no need to throw an exception and spam the logs.
                        return;
                    }

                    _proxy.Update(uri, properties);
                }
                else
                {
                    // Create returns the new entity's identifier, which is only logged; the passed
                    // Dependency object's Id is not set from it.
                    string id = _proxy.Create("Orion.Dependencies", properties);
                    _log.DebugFormat("Created dependency '{0}'", id);
                }
            }
            catch (Exception ex)
            {
                _exceptionHandler(ex);
                throw;
            }
        }

        /// <summary>
        /// Looks up the record's URI by id and returns null when no row matches, which
        /// UpdateDependency treats as an already removed record.
        /// </summary>
        private string GetDependencyUri(Int32 dependencyId)
        {
            var parameters = new PropertyBag { { "dependencyId", dependencyId } };

            using (var table = _proxy.Query(@"SELECT Uri
FROM Orion.Dependencies
WHERE DependencyId = @dependencyId",
                                             parameters))
            {
                if (table.Rows.Count > 0)
                {
                    return table.Rows[0]["Uri"].ToString();
                }
            }

            return null;
        }

        /// <summary>
        /// Builds an IN list from the integer ids and lazily yields the Uri of each matching row;
        /// the query runs only when the result is enumerated, and the table stays open until
        /// enumeration ends.
        /// </summary>
        private IEnumerable<string> GetDependencyUris(IEnumerable<int> dependencyIds)
        {
            string query = @"SELECT Uri
FROM Orion.Dependencies
WHERE DependencyId IN (" + String.Join(",", dependencyIds.Select(i => i.ToString()).ToArray()) + ")";

            using (var table = _proxy.Query(query))
            {
                foreach (DataRow r in table.Rows)
                {
                    yield return r[0].ToString();
                }
            }
        }

        private static IInformationServiceProxy2 GetSwisProxy()
        {
            IInformationServiceProxy2 proxy;

            IPrincipal principal = Thread.CurrentPrincipal;

            // A principal with a non-empty identity name gets a per-user creator from the pool; an
            // absent or unnamed principal falls back to the system creator.
            if (principal != null && !string.IsNullOrEmpty(principal.Identity.Name))
            {
                proxy = SwisConnectionProxyPool.GetCreatorForUser(principal.Identity.Name).Create();
            }
            else
            {
                proxy = SwisConnectionProxyPool.GetSystemCreator().Create();
            }

            return proxy;
        }

        public void Dispose()
        {
            _proxy.Dispose();
        }

        /// <summary>
        /// Resolves a URI in two steps: it reads InstanceType from System.ManagedEntity, then reads
        /// that type's key column for the same URI. It returns UNKNOWN with netObjectId -1 when no
        /// entity matches or any step throws. It returns the resolved type with -1 when the type
        /// has no known key column or the second query finds no row.
        /// </summary>
        public static string GetEntityTypeAndNetObjectIdFromUri(IInformationServiceProxy2 proxy, ValteMex.Logging.Log log, string inputUri, out int netObjectId)
        {
            string result = DEPENDENCY_ENTITYTYPE_DEFAULT;
            // The out value is set first so every return path, including the one after the catch,
            // leaves it defined.
            netObjectId = -1;

            string objectType = null;

            try
            {
                //get back InstanceType
                const string QueryGetType = @"SELECT InstanceType FROM System.ManagedEntity WHERE Uri = @Uri";

                var parameters = new Dictionary<string, object>
                                             {
                                                 { "Uri", inputUri } 
                                             };
                using (var tblGetType = proxy.Query(QueryGetType, parameters, false))
                {
                    foreach (DataRow row in tblGetType.Rows)
                    {
                        // Only the first row is read; the break stops after it.
                        objectType = row[0].ToString();
                        break;
                    }
                }

                if (null == objectType)
                {
                    return result;
                }

                // The key column name comes from NetObjectHelper for the entity type and is
                // spliced into the next query, with the type name used as the source entity.
                string columnId = NetObjectHelper.GetIdColumn(objectType);
                if (String.IsNullOrEmpty(columnId))
                {
                    _log.WarnFormat("DependencyProxy cannot find key property name for entity type: {0} with Uri: {1}", objectType, inputUri);
                    return objectType;
                }

                //get back the key property
                string queryGetKeyProperty =
                    String.Format(@"SELECT {0} FROM {1} WHERE Uri = @Uri", columnId,
                                  objectType);

                parameters = new Dictionary<string, object>
                                             {
                                                 { "Uri", inputUri } 
                                             };
                using (var tblGetKeyProperty = proxy.Query(queryGetKeyProperty, parameters, false))
                {
                    foreach (DataRow row in tblGetKeyProperty.Rows)
                    {
                        // Field<int> needs the key column to hold a non-null integer; anything
                        // else throws into the catch, which discards the resolved type and returns
                        // UNKNOWN with -1.
                        netObjectId = row.Field<int>(columnId);
                        break;
                    }
                }

                return objectType;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed here, unlike in the public instance methods,
                // so callers get the UNKNOWN result instead of an exception.
                log.ErrorFormat("GetEntityTypeAndNetObjectIdFromUri: Exception for uri = {0}. Error Message: {1}", inputUri, ex);
            }
            return result;
        }
    }
}
