using ValteMex.Data.SQL;
using ValteMex.ApiProxyFactory;
using ValteMex.Orion.Core.Common.Agent;
using ValteMex.Orion.Core.Common.Alerting;
using ValteMex.Orion.Core.Common.CentralizedSettings;
using ValteMex.Orion.Core.Common.Contracts.DTO;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Common.Instrumentation;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Models.Actions;
using ValteMex.Orion.Core.Common.Models.Alerts;
using ValteMex.Orion.Core.Common.Models.Builder;
using ValteMex.Orion.Core.Common.Models.Mib;
using ValteMex.Orion.Core.Common.Models.Technology;
using ValteMex.Orion.Core.Common.Models.Thresholds;
using ValteMex.Orion.Core.Common.Mgmt;
using ValteMex.Orion.Core.Common.Names;
using ValteMex.Orion.Core.Common.Proxy.BusinessLayer;
using ValteMex.Orion.Core.Common.Queries;
using ValteMex.Orion.Core.Common.Repositories.Discovery;
using ValteMex.Orion.Core.Models.Actions;
using ValteMex.Orion.Core.Models.Actions.Contexts;
using ValteMex.Orion.Core.Models.Alerting;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.DiscoveryImport;
using ValteMex.Orion.Core.Models.Events;
using ValteMex.Orion.Core.Models.MacroParsing;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;
using ValteMex.Orion.Core.Models.Pagination;
using ValteMex.Orion.Core.Models.WebIntegration;
using ValteMex.Orion.Core.NetObjects.Proxy;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using ValteMex.Orion.Module.Models;
using ValteMex.Orion.NetObjects;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ValteMex.Orion.Core.Common
{
#pragma warning disable 618
    [Obsolete("Use CoreBusinessLayerProxyCreatorFactory to create ICoreBusinessLayer proxy instances. Obsolete since Core 2018.2, expected to be removed in Core 2020.2", true)]
	public class CoreBusinessLayerProxy : IDisposable, ICoreBusinessLayer
	{
	    /// <summary>
	    /// Channel wrapper received from the constructor and released by Dispose; it is kept only
	    /// for disposal, since every call goes through coreBusinessLayer instead.
	    /// </summary>
	    private readonly IApiProxy<ICoreBusinessLayer> _apiProxy;
        /// <summary>
        /// The Api of _apiProxy, read once in the constructor; every forwarding member calls
        /// through this reference, and Dispose does not clear it, so a call made after Dispose
        /// still goes to this same object.
        /// </summary>
        private ICoreBusinessLayer coreBusinessLayer;
        /// <summary>
        /// Handler run from every catch block in the class before the exception is rethrown, and
        /// also handed to each DependencyProxy the dependency members create. It must be non-null:
        /// invoking a null delegate inside a catch throws NullReferenceException, which would then
        /// replace the original failure seen by the caller.
        /// </summary>
        private HandleBusinessLayerException exceptionDelegate;
        /// <summary>
        /// Message text for an Obsolete attribute; as a const it is allowed in attribute arguments,
        /// and in this class the AcknowledgeAlerts member is the one that uses it.
        /// </summary>
        private const string ALERTING_WILL_BE_REMOVED_MSG = "Old alerting will be removed";

        #region Obsolete methods

        /// <summary>
        /// First of four retired members kept only so the type still satisfies its interface. The
        /// error-level Obsolete attribute makes a call through a reference typed as this class fail
        /// to compile; a call that does run never reaches the remote layer or the exception
        /// delegate and always ends in NotSupportedException.
        /// </summary>
        [Obsolete("removed", true)]
        public List<ServiceURI> GetAllVMwareServiceURIs()
        {
            // The exception message is the member name, so a log line or stack trace shows exactly
            // which retired call was attempted.
            throw new NotSupportedException("GetAllVMwareServiceURIs");
        }

        /// <summary>
        /// Retired like the member above: no remote call, no delegate, and the credentials id
        /// argument is ignored before the NotSupportedException is thrown.
        /// </summary>
        [Obsolete("removed", true)]
        public VMCredential GetVMwareCredential(long vmwareCredentialsID)
        {
            throw new NotSupportedException("GetVMwareCredential");
        }

        /// <summary>
        /// Retired: the node argument is ignored and the call always throws NotSupportedException
        /// carrying this member's name.
        /// </summary>
        [Obsolete("removed", true)]
        public void InsertUpdateVMHostNode(VMHostNode node)
        {
            throw new NotSupportedException("InsertUpdateVMHostNode");
        }

        /// <summary>
        /// Retired: the node id is ignored, nothing is looked up, and NotSupportedException is
        /// thrown with the member name.
        /// </summary>
        [Obsolete("removed", true)]
        public VMHostNode GetVMHostNode(int nodeId)
        {
            throw new NotSupportedException("GetVMHostNode");
        }

        #endregion Obsolete Methods

        /// <summary>
        /// Passes the measurement sequence through unchanged; with no return value, success is
        /// signalled only by the absence of an exception.
        /// </summary>
        public void SaveWebPerformanceMeasurements(IEnumerable<PerformanceMeasurement> measurements)
        {
            try
            {
                coreBusinessLayer.SaveWebPerformanceMeasurements(measurements);
            }
            catch (Exception exc)
            {
                // Report the failure to the handler first; the bare throw that follows rethrows
                // the same exception object with its stack trace intact, so the caller still has
                // to deal with it after the handler has run.
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Passes the action type id, method name and argument string through untouched and returns
        /// the remote string result; this layer does not parse, check or encode args.
        /// </summary>
        public string InvokeActionMethod(string actionTypeID, string methodName, string args)
        {
            try
            {
                return coreBusinessLayer.InvokeActionMethod(actionTypeID, methodName, args);
            }
            catch (Exception ex)
            {
                exceptionDelegate(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Forwards the definition and the context object to the remote ExecuteAction and returns
        /// its ActionResult as is.
        /// </summary>
        public ActionResult ExecuteAction(ActionDefinition actionDefinition, ActionContextBase context)
        {
            try
            {
                return coreBusinessLayer.ExecuteAction(actionDefinition, context);
            }
            catch (Exception ex)
            {
                exceptionDelegate(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Takes the same pair of arguments as ExecuteAction but forwards to the remote
        /// SimulateAction, whose result comes back as a string instead of an ActionResult.
        /// </summary>
        public string SimulateAction(ActionDefinition actionDefinition, ActionContextBase context)
        {
            try
            {
                return coreBusinessLayer.SimulateAction(actionDefinition, context);
            }
            catch (Exception ex)
            {
                exceptionDelegate(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Forwards the deployment settings and returns the integer the remote DeployAgent
        /// produces; no local check is made on the settings object.
        /// </summary>
        public int DeployAgent(AgentDeploymentSettings settings)
        {
            try
            {
                return coreBusinessLayer.DeployAgent(settings);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the agent id and the plugin name sequence unchanged; nothing is returned, so
        /// only an exception signals failure.
        /// </summary>
        public void DeployAgentPlugins(int agentId, IEnumerable<string> requiredPlugins)
        {
            try
            {
                coreBusinessLayer.DeployAgentPlugins(agentId, requiredPlugins);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote array of plugin names as received; the proxy neither copies nor
        /// filters it.
        /// </summary>
        public string[] GetRequiredAgentDiscoveryPlugins()
        {
            try
            {
                return coreBusinessLayer.GetRequiredAgentDiscoveryPlugins();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards only the agent id; which plugins get deployed is decided entirely by the remote
        /// call, since no plugin list is passed.
        /// </summary>
        public void DeployAgentDiscoveryPlugins(int agentId)
        {
            try
            {
                coreBusinessLayer.DeployAgentDiscoveryPlugins(agentId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Looks up agent information by agent id through the remote layer and returns the
        /// AgentInfo it yields.
        /// </summary>
        public AgentInfo GetAgentInfo(int agentId)
        {
            try
            {
                return coreBusinessLayer.GetAgentInfo(agentId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }


        /// <summary>
        /// Same result type as GetAgentInfo, but the key passed to the remote side is a node id
        /// rather than an agent id.
        /// </summary>
        public AgentInfo GetAgentInfoByNodeId(int nodeId)
        {
            try
            {
                return coreBusinessLayer.GetAgentInfoByNodeId(nodeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards both the address string and the host name; neither is parsed or resolved
        /// locally before the remote call.
        /// </summary>
        public AgentInfo DetectAgent(string ipAddress, string hostname)
        {
            try
            {
                return coreBusinessLayer.DetectAgent(ipAddress, hostname);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote deployment information for the given agent id without any local
        /// caching.
        /// </summary>
        public AgentDeploymentInfo GetAgentDeploymentInfo(int agentId)
        {
            try
            {
                return coreBusinessLayer.GetAgentDeploymentInfo(agentId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }


        /// <summary>
        /// Forwards the agent id and node id pair in that order; swapping them at a call site is
        /// not detectable here because both are plain ints.
        /// </summary>
        public void UpdateAgentNodeId(int agentId, int nodeId)
        {
            try
            {
                coreBusinessLayer.UpdateAgentNodeId(agentId, nodeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Takes only a node id, unlike UpdateAgentNodeId, and forwards it to the remote
        /// ResetAgentNodeId.
        /// </summary>
        public void ResetAgentNodeId(int nodeId)
        {
            try
            {
                coreBusinessLayer.ResetAgentNodeId(nodeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards node id, port and the fully qualified Models.SnmpCredentialsV2 object; the
        /// explicit namespace distinguishes it from the Credentials.SnmpCredentialsV2 type used
        /// elsewhere in this class.
        /// </summary>
        public TestJobResult TestSnmpCredentialsOnAgent(int nodeId, uint snmpAgentPort, ValteMex.Orion.Core.Common.Models.SnmpCredentialsV2 credentials)
        {
            try
            {
                return coreBusinessLayer.TestSnmpCredentialsOnAgent(nodeId, snmpAgentPort, credentials);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Passes the definition id as a string, not a Guid, so no format check happens in this
        /// layer; the remote result is returned as is.
        /// </summary>
        public AlertMigrationResult MigrateAdvancedAlertFromDB(string definitionIdGuid)
        {
            try
            {
                return coreBusinessLayer.MigrateAdvancedAlertFromDB(definitionIdGuid);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Takes no filter and returns the array of migration results from the remote side.
        /// </summary>
        public AlertMigrationResult[] MigrateAllAdvancedAlertsFromDB()
        {
            try
            {
                return coreBusinessLayer.MigrateAllAdvancedAlertsFromDB();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the raw XML text unparsed; the remote call returns an array because one input
        /// may yield several results.
        /// </summary>
        public AlertMigrationResult[] MigrateAdvancedAlertFromXML(string xmlOldAlertDefinition)
        {
            try
            {
                return coreBusinessLayer.MigrateAdvancedAlertFromXML(xmlOldAlertDefinition);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards an integer alert id, in contrast to the string id used by
        /// MigrateAdvancedAlertFromDB.
        /// </summary>
        public AlertMigrationResult MigrateBasicAlertFromDB(int alertId)
        {
            try
            {
                return coreBusinessLayer.MigrateBasicAlertFromDB(alertId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote result array for the basic-alert migration without inspecting its
        /// entries.
        /// </summary>
        public AlertMigrationResult[] MigrateAllBasicAlertsFromDB()
        {
            try
            {
                return coreBusinessLayer.MigrateAllBasicAlertsFromDB();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Fetches stored results for a migration id string; the id is forwarded without
        /// validation.
        /// </summary>
        public AlertMigrationResult[] GetAlertMigrationResults(string migrationId)
        {
            try
            {
                return coreBusinessLayer.GetAlertMigrationResults(migrationId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the import id string and returns the remote array of import results.
        /// </summary>
        public CannedAlertImportResult[] GetCannedAlertImportResults(string importId)
        {
            try
            {
                return coreBusinessLayer.GetCannedAlertImportResults(importId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of auditing action types as received.
        /// </summary>
        public List<AuditActionTypeInfo> GetAuditingActionTypes()
        {
            try
            {
                return coreBusinessLayer.GetAuditingActionTypes();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards all seven filter values in order, including the time range endpoints, and
        /// returns the remote DataTable; maxRecords and the id filters are not range-checked here.
        /// </summary>
        public DataTable GetAuditingTable(int maxRecords, int netObjectId, string netObjectType, int nodeId, string actionTypeIds, DateTime startTime, DateTime endTime)
        {
            try
            {
                return coreBusinessLayer.GetAuditingTable(maxRecords, netObjectId, netObjectType, nodeId, actionTypeIds, startTime, endTime);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote DataTable of auditing types; no arguments are involved.
        /// </summary>
        public DataTable GetAuditingTypesTable()
        {
            try
            {
                return coreBusinessLayer.GetAuditingTypesTable();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the macro context object and returns the list of picker definitions built
        /// remotely.
        /// </summary>
        public List<MacroPickerDefinition> GetMacroPickerDefinition(MacroContext context)
        {
            try
            {
                return coreBusinessLayer.GetMacroPickerDefinition(context);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards formatter name, raw value and data type strings; all formatting happens in the
        /// remote FormatMacroValue.
        /// </summary>
        public string FormatMacroValue(string formatter, string value, string dataType)
        {
            try
            {
                return coreBusinessLayer.FormatMacroValue(formatter, value, dataType);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the NetObjectTypes object produced by the remote side.
        /// </summary>
        public NetObjectTypes GetNetObjectTypes()
        {
            try
            {
                return coreBusinessLayer.GetNetObjectTypes();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote string-to-string dictionary unchanged.
        /// </summary>
        public Dictionary<string, string> GetNetObjectData()
        {
            try
            {
                return coreBusinessLayer.GetNetObjectData();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }


        /// <summary>
        /// Parameterless remote call; on failure the handler runs and the caught exception object
        /// is rethrown.
        /// </summary>
        public void UpdateOrionFeatures()
        {
            try
            {
                coreBusinessLayer.UpdateOrionFeatures();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Like UpdateOrionFeatures but narrowed to one provider name, which is forwarded
        /// unchecked.
        /// </summary>
        public void UpdateOrionFeaturesForProvider(string provider)
        {
            try
            {
                coreBusinessLayer.UpdateOrionFeaturesForProvider(provider);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw exc;
            }
        }


        /// <summary>
        /// Forwards the engine id to the remote deletion; nothing is returned.
        /// </summary>
        public void DeleteOrionServerByEngineId(int engineId)
        {
            try
            {
                coreBusinessLayer.DeleteOrionServerByEngineId(engineId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote StringDictionary as received.
        /// </summary>
        public StringDictionary GetSeverities()
        {
            try
            {
                return coreBusinessLayer.GetSeverities();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same shape as GetSeverities, forwarding to the remote GetFacilities.
        /// </summary>
        public StringDictionary GetFacilities()
        {
            try
            {
                return coreBusinessLayer.GetFacilities();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote sequence of Technology items without enumerating it here.
        /// </summary>
        public IEnumerable<Technology> GetTechnologyList()
        {
            try
            {
                return coreBusinessLayer.GetTechnologyList();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote TechnologyPolling sequence as is.
        /// </summary>
        public IEnumerable<TechnologyPolling> GetTechnologyPollingList()
        {
            try
            {
                return coreBusinessLayer.GetTechnologyPollingList();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the polling id, the enable flag and the net object id array; the int array
        /// returned comes straight from the remote call.
        /// </summary>
        public int[] EnableDisableTechnologyPollingAssignmentOnNetObjects(string technologyPollingID, bool enable, int[] netObjectIDs)
        {
            try
            {
                return coreBusinessLayer.EnableDisableTechnologyPollingAssignmentOnNetObjects(technologyPollingID, enable, netObjectIDs);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same as the OnNetObjects variant but with no id array, so the scope of the change is set
        /// by the remote call alone.
        /// </summary>
        public int[] EnableDisableTechnologyPollingAssignment(string technologyPollingID, bool enable)
        {
            try
            {
                return coreBusinessLayer.EnableDisableTechnologyPollingAssignment(technologyPollingID, enable);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

	    /// <summary>
	    /// Forwards a polling id plus an array of net object ids and returns the remote assignments
	    /// using the fully qualified Models.Technology type.
	    /// </summary>
	    public IEnumerable<ValteMex.Orion.Core.Models.Technology.TechnologyPollingAssignment> GetTechnologyPollingAssignmentsOnNetObjects(string technologyPollingID, int[] netObjectIDs)
        {
            try
            {
                return coreBusinessLayer.GetTechnologyPollingAssignmentsOnNetObjects(technologyPollingID, netObjectIDs);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Takes only the polling id, without the net object filter of the overload above.
        /// </summary>
        public IEnumerable<ValteMex.Orion.Core.Models.Technology.TechnologyPollingAssignment> GetTechnologyPollingAssignments(string technologyPollingID)
        {
            try
            {
                return coreBusinessLayer.GetTechnologyPollingAssignments(technologyPollingID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards four parallel filter arrays unchanged; how null or empty arrays are treated as
        /// filters is left to the remote call.
        /// </summary>
        public ICollection<ValteMex.Orion.Core.Models.Technology.TechnologyPollingAssignment> GetTechnologyPollingAssignmentsFiltered(string[] technologyPollingIDsFilter, int[] netObjectIDsFilter, string[] targetEntitiesFilter, bool[] enabledFilter)
        {
            try
            {
                return coreBusinessLayer.GetTechnologyPollingAssignmentsFiltered(technologyPollingIDsFilter, netObjectIDsFilter, targetEntitiesFilter, enabledFilter);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// The optional name defaults to null, and that null is what gets forwarded when the caller
        /// omits it.
        /// </summary>
        public List<TimeFrame> GetAllTimeFrames(string timeFrameName = null)
        {
            try
            {
                return coreBusinessLayer.GetAllTimeFrames(timeFrameName);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Mirrors GetAllTimeFrames, including the null default for the name, but calls the remote
        /// GetCoreTimeFrames.
        /// </summary>
        public List<TimeFrame> GetCoreTimeFrames(string timeFrameName = null)
        {
            try
            {
                return coreBusinessLayer.GetCoreTimeFrames(timeFrameName);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the target entity name and the flag for advanced properties, returning the
        /// remote list.
        /// </summary>
        public IList<PredefinedCustomProperty> GetPredefinedCustomProperties(string targetEntity, bool includeAdvanced)
        {
            try
            {
                return coreBusinessLayer.GetPredefinedCustomProperties(targetEntity, includeAdvanced);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards table and property names and returns the remote boolean answer.
        /// </summary>
        public bool IsSystemProperty(string tableName, string propName)
		{
			try
			{
                return coreBusinessLayer.IsSystemProperty(tableName, propName);
			}
			catch (Exception exc)
			{
			    exceptionDelegate(exc);
				throw;
			}
		}

        /// <summary>
        /// Asks the remote side about a single property name; no table is involved, unlike
        /// IsSystemProperty.
        /// </summary>
        public bool IsReservedWord(string propName)
        {
            try
            {
                return coreBusinessLayer.IsReservedWord(propName);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards table and column name strings and returns the remote answer.
        /// </summary>
        public bool IsColumnExists(string table, string name)
        {
            try
            {
                return coreBusinessLayer.IsColumnExists(table, name);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of property names for the given table string.
        /// </summary>
        public List<string> GetSystemPropertyNamesFromDb(string table)
        {
            try
            {
                return coreBusinessLayer.GetSystemPropertyNamesFromDb(table);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        #region Dependency
            /// <summary>
            /// Builds a fresh DependencyProxy around the same exception delegate for just this call
            /// and disposes it on exit, even when the call throws; no catch is added here, so error
            /// reporting is whatever DependencyProxy does with that delegate.
            /// </summary>
            [Obsolete("Use DependencyProxy class")]
        public int DeleteDependencies(List<int> listIds)
        {
            // The using block ties the helper's lifetime to this one call, so nothing is shared
            // between dependency calls.
            using (var dependencyLayer = new DependencyProxy(exceptionDelegate))
            {
                return dependencyLayer.DeleteDependencies(listIds);
            }
        }

        /// <summary>
        /// Same per-call DependencyProxy pattern as DeleteDependencies, returning the Dependency it
        /// yields for the id.
        /// </summary>
        [Obsolete("Use DependencyProxy class")]
        public Dependency GetDependency(int id)
        {
            // The return inside using still disposes the helper before the value reaches the
            // caller.
            using (var dependencyLayer = new DependencyProxy(exceptionDelegate))
            {
                return dependencyLayer.GetDependency(id);
            }
        }

        /// <summary>
        /// Same per-call helper; the dependency object is handed over and nothing is returned.
        /// </summary>
        [Obsolete("Use DependencyProxy class")]
        public void UpdateDependency(Dependency dependency)
        {
            // A new helper per call means each update pays the cost of creating and disposing its
            // own proxy.
            using (var dependencyLayer = new DependencyProxy(exceptionDelegate))
            {
                dependencyLayer.UpdateDependency(dependency);
            }
        }
        #endregion

        /// <summary>
        /// Returns the remote nested dictionary, keyed by string with inner int-to-string maps,
        /// without copying it.
        /// </summary>
        public Dictionary<string, Dictionary<int, string>> GetEngines()
        {
            try
            {
                return coreBusinessLayer.GetEngines();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the engine id to the remote deletion; compare DeleteOrionServerByEngineId,
        /// which uses a separate remote member.
        /// </summary>
        public void DeleteEngine(int engineID)
        {
            try
            {
                coreBusinessLayer.DeleteEngine(engineID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the flag, the exception type string and the message, and returns the remote
        /// boolean; any exception the remote side raises passes through the handler like every
        /// other failure.
        /// </summary>
        public bool Blow(bool generateException, string exceptionType, string message)
        {
            try
            {
                return coreBusinessLayer.Blow(generateException, exceptionType, message);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote string as received.
        /// </summary>
        public string GetLicenseSWID()
        {
            try
            {
                return coreBusinessLayer.GetLicenseSWID();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the path string as is; the file is not opened or checked by this layer.
        /// </summary>
        public bool ActivateOfflineLicense(string fileNamePath)
        {
            try
            {
                return coreBusinessLayer.ActivateOfflineLicense(fileNamePath);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        #region MIB Database

        /// <summary>
        /// Returns null without a lookup when the availability check says no, so callers must
        /// handle null. The check is itself a member with its own catch, so an exception there
        /// reaches exceptionDelegate twice, once from each catch, before it propagates.
        /// </summary>
        public Oid GetOid(string oidValue)
        {
            try
            {
                // Each lookup costs two calls to the business layer: the availability check, then
                // the lookup itself.
                if (!IsMibDatabaseAvailable())
                {
                    return null;
                }
                return coreBusinessLayer.GetOid(oidValue);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Plain forwarder used as the guard by every other member of this region.
        /// </summary>
        public bool IsMibDatabaseAvailable()
        {
            try
            {
                return coreBusinessLayer.IsMibDatabaseAvailable();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Guarded like GetOid: null when the MIB database is unavailable, otherwise the remote
        /// child list for the parent OID string.
        /// </summary>
        public Oids GetChildOids(string parentOid)
        {
            try
            {
                if (!IsMibDatabaseAvailable())
                {
                    return null;
                }
                return coreBusinessLayer.GetChildOids(parentOid);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Guarded search forwarding both the description criteria and the MIB criteria strings;
        /// unavailable yields null.
        /// </summary>
        public Oids GetSearchingOidsByDescription(string searchCriteria, string searchMIBsCriteria)
        {
            try
            {
                if (!IsMibDatabaseAvailable())
                {
                    return null;
                }
                return coreBusinessLayer.GetSearchingOidsByDescription(searchCriteria, searchMIBsCriteria);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Guarded name search; returns null when the database is unavailable and the remote Oids
        /// otherwise.
        /// </summary>
        public Oids GetSearchingOidsByName(string searchCriteria)
        {
            try
            {
                if (!IsMibDatabaseAvailable())
                {
                    return null;
                }
                return coreBusinessLayer.GetSearchingOidsByName(searchCriteria);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Guarded: returns null instead of an empty dictionary when the MIB database is
        /// unavailable, so callers must check for null before enumerating.
        /// </summary>
        public Dictionary<string, MemoryStream> GetIcons()
        {
            try
            {
                if (!IsMibDatabaseAvailable())
                {
                    return null;
                }
                return coreBusinessLayer.GetIcons();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Guarded single-icon fetch; null means either an unavailable database or whatever the
        /// remote side returns.
        /// </summary>
        public MemoryStream GetIcon(string oid)
        {
            try
            {
                if (!IsMibDatabaseAvailable())
                {
                    return null;
                }
                return coreBusinessLayer.GetIcon(oid);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Unlike the other guarded members, an unavailable database makes this a silent no-op
        /// rather than a null result.
        /// </summary>
        public void CancelRunningCommand()
        {
            try
            {
                // Cancel only when the database is there; otherwise the method returns normally
                // without contacting the cancel member.
                if (IsMibDatabaseAvailable())
                {
                    coreBusinessLayer.CancelRunningCommand();
                }
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        #endregion MIB Database

        #region Module management

        /// <summary>
        /// Forwards the module tag and returns the remote answer.
        /// </summary>
        public bool IsModuleInstalled(string moduleTag)
        {
            try
            {
                return coreBusinessLayer.IsModuleInstalled(moduleTag);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of ModuleInfo entries as received.
        /// </summary>
        public List<ModuleInfo> GetInstalledModules()
        {
            try
            {
                return coreBusinessLayer.GetInstalledModules();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same question as IsModuleInstalled but keyed by a tab name string.
        /// </summary>
        public bool IsModuleInstalledbyTabName(string moduleTabName)
        {
            try
            {
                return coreBusinessLayer.IsModuleInstalledbyTabName(moduleTabName);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of license entries without filtering.
        /// </summary>
        public List<ModuleLicenseInfo> GetModuleLicenseInformation()
        {
            try
            {
                return coreBusinessLayer.GetModuleLicenseInformation();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote Version object for the tag; what comes back for an unknown tag is
        /// decided remotely.
        /// </summary>
        public Version GetModuleVersion(string moduleTag)
        {
            try
            {
                return coreBusinessLayer.GetModuleVersion(moduleTag);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote saturation list as is.
        /// </summary>
        public List<ModuleLicenseSaturationInfo> GetModuleSaturationInformation()
        {
            try
            {
                return coreBusinessLayer.GetModuleSaturationInformation();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        #endregion Module management

        /// <summary>
        /// Forwards setting name, value and the where-clause string verbatim; this layer builds no
        /// SQL of its own.
        /// </summary>
        public void UpdateSpecificSettingForAllNodes(string settingName, string settingValue, string whereClause)
        {
            try
            {
                coreBusinessLayer.UpdateSpecificSettingForAllNodes(settingName, settingValue, whereClause);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the filter object and returns the remote DataTable.
        /// </summary>
        public DataTable GetOrionMessagesTable(OrionMessagesFilter filter)
        {
            try
            {
                return coreBusinessLayer.GetOrionMessagesTable(filter);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Fetches one report job configuration by id through the remote layer.
        /// </summary>
        public ReportJobConfiguration GetReportJob(int Id)
        {
            try
            {

                return coreBusinessLayer.GetReportJob(Id);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Forwards the configuration together with the array of allowed report ids; nothing is
        /// returned.
        /// </summary>
        public void UpdateReportJob(ReportJobConfiguration configuration, int[] allowedReportIds)
        {
            try
            {
                coreBusinessLayer.UpdateReportJob(configuration, allowedReportIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Forwards the list of job ids; an empty list is passed on as is.
        /// </summary>
        public void DeleteReportJobs(List<int> jobId)
        {
            try
            {
                coreBusinessLayer.DeleteReportJobs(jobId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Copies a job under a new name through the remote call and returns the int it produces;
        /// the member name is spelled as it stands on the interface.
        /// </summary>
        public int DublicateReportJob(int jobId, string jobName, int[] allowedReportIds)
        {
            try
            {
                return coreBusinessLayer.DublicateReportJob(jobId, jobName, allowedReportIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Returns the remote list of job configurations for the report id.
        /// </summary>
        public List<ReportJobConfiguration> GetSchedulesWithReport(int reportId)
        {
            try
            {
                return coreBusinessLayer.GetSchedulesWithReport(reportId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw exc;
            }
        }

         /// <summary>
         /// Forwards the new configuration and returns the remote int result.
         /// </summary>
         public int AddReportJob(ReportJobConfiguration configuration)
        {
            try
            {
                return coreBusinessLayer.AddReportJob(configuration);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw exc;
            }
        }

         /// <summary>
         /// Forwards the job id and the enable flag; nothing is returned.
         /// </summary>
         public void ChangeReportJobStatus(int jobId, bool enable)
        {
            try
            {
                coreBusinessLayer.ChangeReportJobStatus(jobId, enable);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw exc;
            }
        }

         /// <summary>
         /// Forwards one report id with a list of schedule ids.
         /// </summary>
         public void AssignJobsToReport(int reportId, List<int> schedulesIds)
        {
            try
            {
                coreBusinessLayer.AssignJobsToReport(reportId, schedulesIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw exc;
            }
        }

         /// <summary>
         /// Returns the remote dictionary keyed by schedule id with a boolean per entry, exactly as
         /// produced.
         /// </summary>
         public Dictionary<int, bool> RunNow(List<int> schedulesIds)
        {
            try
            {
                return coreBusinessLayer.RunNow(schedulesIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw exc;
            }
        }

         /// <summary>
         /// Many-to-many counterpart of AssignJobsToReport: both arguments are lists and are
         /// forwarded unchanged.
         /// </summary>
         public void AssignJobsToReports(List<int> reportIds, List<int> schedulesIds)
        {
            try
            {
                coreBusinessLayer.AssignJobsToReports(reportIds, schedulesIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw exc;
            }
        }

         /// <summary>
         /// Forwards one job id and the list of report ids to detach.
         /// </summary>
         public void UnAssignReportsFromJob(int jobId, List<int> reportIds)
        {
            try
            {
                coreBusinessLayer.UnAssignReportsFromJob(jobId, reportIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Returns the remote list of SmtpServer objects.
        /// </summary>
        public List<SmtpServer> GetAvailableSmtpServers()
        {
            try
            {
                return this.coreBusinessLayer.GetAvailableSmtpServers();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

          /// <summary>
          /// Returns the remote boolean with no argument.
          /// </summary>
          public bool DefaultSmtpServerExists()
        {
            try
            {
                return this.coreBusinessLayer.DefaultSmtpServerExists();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

          /// <summary>
          /// Forwards the server object and returns the remote int result.
          /// </summary>
          public int InsertSmtpServer(SmtpServer server)
        {
            try
            {
                return this.coreBusinessLayer.InsertSmtpServer(server);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

          /// <summary>
          /// Looks up one server by int id through the remote call.
          /// </summary>
          public SmtpServer GetSmtpServer(int id)
        {
            try
            {
                return this.coreBusinessLayer.GetSmtpServer(id);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

          /// <summary>
          /// Same lookup shape as GetSmtpServer, keyed by an address string instead of an id.
          /// </summary>
          public SmtpServer GetSmtpServerByAddress(String address)
        {
            try
            {
                return this.coreBusinessLayer.GetSmtpServerByAddress(address);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

          /// <summary>
          /// Forwards the server object and returns the remote boolean result.
          /// </summary>
          public bool UpdateSmtpServer(SmtpServer server)
        {
            try
            {
                return this.coreBusinessLayer.UpdateSmtpServer(server);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

          /// <summary>
          /// Forwards the id and returns the remote boolean result.
          /// </summary>
          public bool DeleteSmtpServer(int id)
        {
            try
            {
                return this.coreBusinessLayer.DeleteSmtpServer(id);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

          /// <summary>
          /// Forwards the id; nothing is returned, so only an exception signals failure.
          /// </summary>
          public void SetSmtpServerAsDefault(int id)
        {
            try
            {
                this.coreBusinessLayer.SetSmtpServerAsDefault(id);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        
        /// <summary>
        /// Forwards threshold name and instance id and returns the remote BaselineValues.
        /// </summary>
        public BaselineValues GetBaselineValues(string thresholdName, int instanceId)
        {
            try
            {
                return coreBusinessLayer.GetBaselineValues(thresholdName, instanceId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same key pair as GetBaselineValues but returns a list from the remote all-time-frames
        /// call.
        /// </summary>
        public List<BaselineValues> GetBaselineValuesForAllTimeFrames(string thresholdName, int instanceId)
        {
            try
            {
                return coreBusinessLayer.GetBaselineValuesForAllTimeFrames(thresholdName, instanceId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards both formula strings, the baseline values and the operator; all computation
        /// happens remotely and the result object is returned as is.
        /// </summary>
        public ThresholdComputationResult ComputeThresholds(string thresholdName, int instanceId, string warningFormula, string criticalFormula, BaselineValues baselineValues, ThresholdOperatorEnum thresholdOperator)
        {
            try
            {
                return coreBusinessLayer.ComputeThresholds(thresholdName, instanceId, warningFormula, criticalFormula, baselineValues, thresholdOperator);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Overload without enable flags: forwards the two threshold values, the operator and the
        /// min/max object.
        /// </summary>
        public ThresholdComputationResult ProcessThresholds(double warningThreshold, double criticalThreshold, ThresholdOperatorEnum oper, ThresholdMinMaxValue minMaxValues)
        {
            try
            {
                return coreBusinessLayer.ProcessThresholds(warningThreshold, criticalThreshold, oper, minMaxValues);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Overload with enable flags placed before each threshold value; the six arguments reach
        /// the remote call in the same order.
        /// </summary>
        public ThresholdComputationResult ProcessThresholds(bool warningEnabled, double warningThreshold, bool criticalEnabled, double criticalThreshold, ThresholdOperatorEnum oper, ThresholdMinMaxValue minMaxValues)
        {
            try
            {
                return coreBusinessLayer.ProcessThresholds(warningEnabled, warningThreshold, criticalEnabled, criticalThreshold, oper, minMaxValues);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards name, formula, level and operator and returns the remote ValidationResult from
        /// the Core.Models namespace.
        /// </summary>
        public ValteMex.Orion.Core.Models.ValidationResult IsFormulaValid(string thresholdName, String formula, ThresholdLevel level, ThresholdOperatorEnum thresholdOperator)
        {
            try
            {
                return coreBusinessLayer.IsFormulaValid(thresholdName, formula, level, thresholdOperator);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote min/max object for the name and instance pair.
        /// </summary>
        public ThresholdMinMaxValue GetThresholdMinMaxValues(string thresholdName, int instanceId)
        {
            try
            {
                return coreBusinessLayer.GetThresholdMinMaxValues(thresholdName, instanceId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the threshold object and returns the remote int result.
        /// </summary>
        public int SetThreshold(Threshold threshold)
        {
            try
            {
                return coreBusinessLayer.SetThreshold(threshold);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote histogram array for the name and instance pair.
        /// </summary>
        public StatisticalDataHistogram[] GetHistogramForStatisticalData(string thresholdName, int instanceId)
        {
            try
            {
                return coreBusinessLayer.GetHistogramForStatisticalData(thresholdName, instanceId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the threshold name and returns the remote chart name string.
        /// </summary>
        public string GetStatisticalDataChartName(string thresholdName)
        {
            try
            {
                return coreBusinessLayer.GetStatisticalDataChartName(thresholdName);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote instance name string for the name and id pair.
        /// </summary>
        public string GetThresholdInstanceName(string thresholdName, int instanceId)
        {
            try
            {
                return coreBusinessLayer.GetThresholdInstanceName(thresholdName, instanceId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// The only forwarding member here with no try/catch: an exception from the remote call
        /// reaches the caller directly and exceptionDelegate never sees it.
        /// </summary>
        public TracerouteResult TraceRoute(string destinationHostNameOrIpAddress)
        {
            return coreBusinessLayer.TraceRoute(destinationHostNameOrIpAddress);
        }

        /// <summary>
        /// Forwards the user name and returns the remote token object.
        /// </summary>
        public RemoteAccessToken GetUserWebIntegrationToken(string username)
        {
            try
            {
                return coreBusinessLayer.GetUserWebIntegrationToken(username);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the user name and returns the remote boolean.
        /// </summary>
        public bool IsUserWebIntegrationAvailable(string username)
        {
            try
            {
                return coreBusinessLayer.IsUserWebIntegrationAvailable(username);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the user name; nothing is returned.
        /// </summary>
        public void DisableUserWebIntegration(string username)
        {
            try
            {
                coreBusinessLayer.DisableUserWebIntegration(username);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards user name, client id and client password as given and returns the token from
        /// the remote call.
        /// </summary>
        public RemoteAccessToken ConfigureUserWebIntegration(string username, string clientId, string clientPassword)
        {
            try
            {
                return coreBusinessLayer.ConfigureUserWebIntegration(username, clientId, clientPassword);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote summary for the given user name.
        /// </summary>
        public LicenseAndManagementInfo GetLicenseAndMaintenanceSummary(string username)
        {
            try
            {
                return coreBusinessLayer.GetLicenseAndMaintenanceSummary(username);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote sequence of maintenance entries for the user name without enumerating
        /// it here.
        /// </summary>
        public IEnumerable<MaintenanceStatus> GetMaintenanceInfoFromCustomerPortal(string username)
        {
            try
            {
                return coreBusinessLayer.GetMaintenanceInfoFromCustomerPortal(username);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote sequence of support cases as is.
        /// </summary>
        public IEnumerable<SupportCase> GetSupportCases(string username)
        {
            try
            {
                return coreBusinessLayer.GetSupportCases(username);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        #region Windows service management support

        /// <summary>
        /// Forwards the list of service names and returns the remote name-to-display-name
        /// dictionary.
        /// </summary>
        public Dictionary<string, string> GetServicesDisplayNames(List<string> servicesNames)
        {
            try
            {
                 return coreBusinessLayer.GetServicesDisplayNames(servicesNames);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the service names and returns a dictionary of restart states from the remote
        /// side.
        /// </summary>
        public Dictionary<string, WindowsServiceRestartState> GetServicesStates(List<string> servicesNames)
        {
            try
            {
                return coreBusinessLayer.GetServicesStates(servicesNames);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the service names; the call returns when the remote call returns, and this
        /// layer does not wait on or poll service states.
        /// </summary>
        public void RestartServices(List<string> servicesNames)
        {
            try
            {
                 coreBusinessLayer.RestartServices(servicesNames);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        #endregion

        #region ValteMex.Orion.Core.NetObjects

        /// <summary>
        /// Forwards address, user name and password and returns the remote boolean.
        /// </summary>
        public bool ValidateWMI(string ip, string userName, string password)
        {
            try
            {
                return this.coreBusinessLayer.ValidateWMI(ip, userName, password);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Variant that also yields a localized message through the out parameter; if the remote
        /// call throws, the handler runs, the exception propagates and the caller never receives
        /// the message.
        /// </summary>
        public bool ValidateWMIWithErrorMessage(string ip, string userName, string password, out string localizedErrorMessage)
        {
            try
            {
                return this.coreBusinessLayer.ValidateWMIWithErrorMessage(ip, userName, password, out localizedErrorMessage);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Fetches one credential by id through the remote call.
        /// </summary>
        public UsernamePasswordCredential GetWmiCredential(int credentialID)
        {
            try
            {
                return this.coreBusinessLayer.GetWmiCredential(credentialID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote nullable id; a null return comes from the remote side, not from this
        /// layer.
        /// </summary>
        public int? InsertWmiCredential(UsernamePasswordCredential credential, string owner)
        {
            try
            {
                return this.coreBusinessLayer.InsertWmiCredential(credential, owner);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the same three values as ValidateWMI and returns the remote string.
        /// </summary>
        public string GetWmiSysName(string ip, string userName, string password)
        {
            try
            {
                return this.coreBusinessLayer.GetWmiSysName(ip, userName, password);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

	    #endregion ValteMex.Orion.Core.NetObjects

        /// <summary>
        /// Buffered transfer, no fallback, and the given engine id; every static factory passes the
        /// handler on unchanged to the constructor.
        /// </summary>
        public static CoreBusinessLayerProxy CreateCoreBusinessLayerProxy(HandleBusinessLayerException exceptionHandler, int engineId)
        {
            return CreateProxy(exceptionHandler, engineId, false, ValteMex.Orion.Core.Common.Enums.TransferModeEnum.Buffered);
        }
        

        /// <summary>
        /// Instance method that reads no instance state: it builds a separate proxy for engine id
        /// 0, without fallback, in the requested transfer mode, and returns it as the interface;
        /// the new object needs its own Dispose.
        /// </summary>
        public ICoreBusinessLayer Create(HandleBusinessLayerException exceptionHandler, TransferModeEnum transferMode)
        {
            return CreateProxy(exceptionHandler, 0, false, transferMode);
        }
        
        /// <summary>
        /// Same as the two-argument overload but lets the caller turn on fallbackToAny.
        /// </summary>
        public static CoreBusinessLayerProxy CreateCoreBusinessLayerProxy(HandleBusinessLayerException exceptionHandler, int engineId, bool fallbackToAny)
        {
            return CreateProxy(exceptionHandler, engineId, fallbackToAny, ValteMex.Orion.Core.Common.Enums.TransferModeEnum.Buffered);
        }

        /// <summary>
        /// Fully parameterized public overload, a direct pass-through to CreateProxy.
        /// </summary>
        public static CoreBusinessLayerProxy CreateCoreBusinessLayerProxy(HandleBusinessLayerException exceptionHandler, int engineId, bool fallbackToAny, ValteMex.Orion.Core.Common.Enums.TransferModeEnum transferMode)
        {
            return CreateProxy(exceptionHandler, engineId, fallbackToAny, transferMode);
        }

        /// <summary>
        /// Single construction path for the factory overloads above: the singleton API proxy
        /// factory builds the channel wrapper from engine id, transfer mode and fallback flag, and
        /// the result is wrapped with the handler.
        /// </summary>
        private static CoreBusinessLayerProxy CreateProxy(HandleBusinessLayerException exceptionHandler, int engineId, bool fallbackToAny, TransferModeEnum transferMode)
        {
            // The factory takes fallbackToAny last, unlike the order of this method's own
            // parameters.
            return new CoreBusinessLayerProxy(CoreBusinessLayerApiProxyFactory.Instance.Create(engineId, transferMode, fallbackToAny), exceptionHandler);
        }

        /// <summary>
        /// Defaults throughout: engine id 0, no fallback, Buffered transfer.
        /// </summary>
        public static CoreBusinessLayerProxy CreateCoreBusinessLayerProxy(HandleBusinessLayerException exceptionHandler)
        {
            return CreateProxy(exceptionHandler, 0, false, ValteMex.Orion.Core.Common.Enums.TransferModeEnum.Buffered);
        }
                
        /// <summary>
        /// Like the handler-only overload but with a caller-chosen transfer mode.
        /// </summary>
        public static CoreBusinessLayerProxy CreateCoreBusinessLayerProxy(HandleBusinessLayerException exceptionHandler, TransferModeEnum transferMode)
        {
            return CreateProxy(exceptionHandler, 0, false, transferMode);
        }

        
        /// <summary>
        /// Error-level Obsolete overload taking a caller-supplied WCF Binding; code outside the
        /// class that calls it does not compile.
        /// </summary>
        [Obsolete("Using custom binding always leads to usage of net.tcp network connection, even for BL of local engine. Obsolete since Core 2018.2, expected to be removed in Core 2020.2", true)]
        public static CoreBusinessLayerProxy CreateCoreBusinessLayerProxy(Binding binding, HandleBusinessLayerException exceptionHandler)
        {
            // Bypasses the singleton factory and builds a dedicated factory instance around the
            // binding before wrapping the result.
            return new CoreBusinessLayerProxy(CoreBusinessLayerApiProxyFactoryExtension.Create(new CoreBusinessLayerApiProxyFactory(binding)), exceptionHandler);
        }

        // Use singleton factory CoreBusinessLayerProxyCreatorFactory.Instance
        public CoreBusinessLayerProxy(IApiProxy<ICoreBusinessLayer> apiProxy, HandleBusinessLayerException exceptionDelegate)
		{
            // Stored before anything else so every member, including the dependency helpers,
            // reports to this handler; it is not null-checked.
            this.exceptionDelegate = exceptionDelegate;
		    // Kept so Dispose can release the channel wrapper later.
		    _apiProxy = apiProxy;
		    // Api is read once here; if apiProxy later hands out a different object, this proxy
		    // keeps calling the one read now.
		    coreBusinessLayer = apiProxy.Api;
            // Static assignment repeated on every construction: CoreError.Messages is pointed at
            // CoreMessages.ResourceManager for the whole process, replacing whatever value was set
            // before.
            CoreError.Messages = CoreMessages.ResourceManager;
        }

        #region ICoreBusinessLayer Members

        /// <summary>
        /// Parameterless remote call; a failed connection shows up as an exception reported to the
        /// handler and then rethrown.
        /// </summary>
        public void CheckBLConnection()
        {
            try
            {
                coreBusinessLayer.CheckBLConnection();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases only the wrapped IApiProxy; fields are left as they are and calling Dispose
        /// again simply repeats that call.
        /// </summary>
        public void Dispose()
        {
            // The null-conditional call makes Dispose a no-op when the constructor received a null
            // proxy, though such a proxy would already have failed when Api was read.
            _apiProxy?.Dispose();
        }

        #endregion

        /// <summary>
        /// Static helper that reads the database directly and never uses a proxy. It appends to the
        /// caller's collections rather than replacing them, one entry per Engines row whose
        /// ServerType is 'Primary'; either collection may be null to skip it. Example: empty hosts
        /// and ports with rows for two primaries yield hosts ["a","b"] and ports ["8000","8001"] in
        /// the same row order, but if hosts already held one entry, index alignment between the two
        /// is lost.
        /// </summary>
        public static void LookupPrimaryPollingEngines(StringCollection hosts, StringCollection ports)
        {
            // NOLOCK reads without taking shared locks, so rows still being written may be seen;
            // ORDER BY KeepAlive DESC puts the row with the latest KeepAlive value first. Both
            // command and reader are disposed by the stacked using blocks.
            using (SqlCommand command = ValteMex.Data.SQL.SqlHelper.GetTextCommand("SELECT ServerName, BusinessLayerPort FROM dbo.Engines WITH (NOLOCK) WHERE ServerType = 'Primary' ORDER BY KeepAlive DESC"))
            using (IDataReader reader = ValteMex.Data.SQL.SqlHelper.ExecuteReader(command))
            {
                // An empty result leaves both collections untouched.
                while (reader.Read())
                {
                    // Null checks happen per row, so a null collection simply skips its half of
                    // each row.
                    if (hosts != null)
                    {
                        hosts.Add(ValteMex.Orion.Common.DatabaseFunctions.GetString(reader, "ServerName"));
                    }
                    if (ports != null)
                    {
                        // The port is read as Int32 and stored as its decimal text, for example
                        // 8000 becomes "8000".
                        ports.Add((ValteMex.Orion.Common.DatabaseFunctions.GetInt32(reader, "BusinessLayerPort")).ToString());
                    }
                }
            }
        }

        #region alerting

        /// <summary>
        /// Returns the remote list of key/value string pairs as received.
        /// </summary>
        public List<KeyValuePair<string, string>> GetAlertList()
        {
            try
            {
                return coreBusinessLayer.GetAlertList();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete: still callable, forwarding the includeBasic flag to the remote
        /// GetAlertNames.
        /// </summary>
        [Obsolete("Old alerting will be removed. Use GetAlertList() method instead.")]
    	public List<KeyValuePair<string, string>> GetAlertNames(bool includeBasic)
        {
            try
            {
                return coreBusinessLayer.GetAlertNames(includeBasic);
            }
            catch (Exception exc)
            {
            	exceptionDelegate(exc);
				throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards all seven filters in order and returns the remote
        /// DataTable.
        /// </summary>
        [Obsolete("Method does not return V2 alerts.")]
        public DataTable GetAlerts(string netObject, string deviceType, string alertID, int maxRecords, bool showAcknowledged, List<int> limitationIDs, bool includeBasic)
        {
            try
            {
                return coreBusinessLayer.GetAlerts(netObject, deviceType, alertID, maxRecords, showAcknowledged, limitationIDs, includeBasic);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Like GetAlerts with an extra order-by string, which is forwarded verbatim and not built
        /// or checked here.
        /// </summary>
        [Obsolete("Does not return V2 alerts")]
        public DataTable GetSortableAlertTable(string netObject, string deviceType, string alertID, string orderByClause, int maxRecords, bool showAcknowledged, List<int> limitationIDs, bool includeBasic)
        {
            try
            {
                return coreBusinessLayer.GetSortableAlertTable(netObject, deviceType, alertID, orderByClause, maxRecords, showAcknowledged, limitationIDs, includeBasic);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }


        /// <summary>
        /// Forwards the date, the nullable last history id, the limitation ids and the acknowledged
        /// flag; a null history id is passed on as null.
        /// </summary>
        public List<ActiveAlertDetailed> GetAlertTableByDate(DateTime dateTime, int? lastAlertHistoryId, List<int> limitationIDs, bool showAcknowledged)
        {
            try
            {
                return coreBusinessLayer.GetAlertTableByDate(dateTime, lastAlertHistoryId, limitationIDs, showAcknowledged);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote int with no argument.
        /// </summary>
        public int GetLastAlertHistoryId()
        {
            try
            {
                return coreBusinessLayer.GetLastAlertHistoryId();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of NetObjectType entries.
        /// </summary>
        public List<NetObjectType> GetAlertNetObjectTypes()
        {
            try
            {
                return coreBusinessLayer.GetAlertNetObjectTypes();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; same filter shape as GetAlerts without the includeBasic flag.
        /// </summary>
        [Obsolete("Method does not return V2 alerts.")]
        public DataTable GetAlertTable(string netObject, string deviceType, string alertID, int maxRecords, bool showAcknowledged, List<int> limitationIDs)
        {
            try
            {
                return coreBusinessLayer.GetAlertTable(netObject, deviceType, alertID, maxRecords, showAcknowledged, limitationIDs);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards the alert key list and account id.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public void AcknowledgeAlertsAction(List<string> alertKeys, string accountID)
        {
            try
            {
                coreBusinessLayer.AcknowledgeAlertsAction(alertKeys, accountID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; same arguments as AcknowledgeAlertsAction, different remote
        /// member.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public void AcknowledgeAlertsFromAlertManager(List<string> alertKeys, string accountID)
        {
            try
            {
                coreBusinessLayer.AcknowledgeAlertsFromAlertManager(alertKeys, accountID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete reverse of the member above, with identical arguments.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public void UnacknowledgeAlertsFromAlertManager(List<string> alertKeys, string accountID)
        {
            try
            {
                coreBusinessLayer.UnacknowledgeAlertsFromAlertManager(alertKeys, accountID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Obsolete message comes from the class constant; forwards keys, account id and the
        /// viaEmail flag.
        /// </summary>
        [Obsolete(ALERTING_WILL_BE_REMOVED_MSG)]
        public void AcknowledgeAlerts(List<string> alertKeys, string accountID, bool viaEmail)
        {
            try
            {
                coreBusinessLayer.AcknowledgeAlerts(alertKeys, accountID, viaEmail);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Maps an alert key string to the int id returned by the remote call.
        /// </summary>
        public int GetAlertObjectId(String alertkey)
        {
            try
            {
                return coreBusinessLayer.GetAlertObjectId(alertkey);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards the key list unchanged.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public void ClearTriggeredAlerts(List<String> alertKeys)
        {
            try
            {
                coreBusinessLayer.ClearTriggeredAlerts(alertKeys);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Keyed by alert object ids and an account id, unlike the key-string variant above.
        /// </summary>
        public void ClearTriggeredAlertsV2(IEnumerable<int> alertObjectIds, string accountId)
        {
            try
            {
                coreBusinessLayer.ClearTriggeredAlertsV2(alertObjectIds, accountId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards the definition Guid and flag and returns the remote
        /// int.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public int EnableAdvancedAlert(Guid alertDefID, bool enable)
        {
            try
            {
                return coreBusinessLayer.EnableAdvancedAlert(alertDefID, enable);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards period string and row bounds as given, with no check
        /// that fromRow does not exceed toRow.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public DataTable GetPageableAlerts(List<int> limitationIDs, string period, int fromRow, int toRow, string type, string alertId, bool showAcknAlerts)
        {
            try
            {
                return coreBusinessLayer.GetPageableAlerts(limitationIDs, period, fromRow, toRow, type, alertId, showAcknAlerts);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards the id list with both flags; what enableAll does to the
        /// list is decided remotely.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public int EnableAdvancedAlerts(List<String> alertDefIDs, bool enable, bool enableAll)
        {
            try
            {
                return coreBusinessLayer.EnableAdvancedAlerts(alertDefIDs, enable, enableAll);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards one definition Guid and returns the remote int.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public int RemoveAdvancedAlert(Guid alertDefID)
        {
            try
            {
                return coreBusinessLayer.RemoveAdvancedAlert(alertDefID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; list plus deleteAll flag are forwarded together.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public int RemoveAdvancedAlerts(List<string> alertDefIDs, bool deleteAll)
        {
            try
            {
                return coreBusinessLayer.RemoveAdvancedAlerts(alertDefIDs, deleteAll);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; all nine definition fields go to the remote call in declaration
        /// order.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public int UpdateAlertDef(Guid alertDefID, string alertName, string alertDescr, bool enabled, int evInterval, string dow, DateTime startTime, DateTime endTime, bool ignoreTimeout)
        {
            try
            {
                return coreBusinessLayer.UpdateAlertDef(alertDefID, alertName, alertDescr, enabled, evInterval, dow, startTime, endTime, ignoreTimeout);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; returns the remote DataTable.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public DataTable GetAdvancedAlerts()
        {
            try
            {
                return coreBusinessLayer.GetAdvancedAlerts();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; returns the remote count.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public int AdvAlertsCount()
        {
            try
            {
                return coreBusinessLayer.AdvAlertsCount();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards sort column, direction, start row and page size as
        /// received.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public DataTable GetPagebleAdvancedAlerts(string sortColumn, string sortDirection, int startRowNumber, int pageSize)
        {
            try
            {
                return coreBusinessLayer.GetPagebleAdvancedAlerts(sortColumn, sortDirection, startRowNumber, pageSize);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        
        /// <summary>
        /// The second request defaults to null, and that null is forwarded when callers omit it.
        /// </summary>
        public ActiveAlertPage GetPageableActiveAlerts(PageableActiveAlertRequest pageableRequest, ActiveAlertsRequest activeAlertsRequest = null)
        {
            try
            {
                return coreBusinessLayer.GetPageableActiveAlerts(pageableRequest, activeAlertsRequest);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards one request object and returns the remote page.
        /// </summary>
        public ActiveAlertObjectPage GetPageableActiveAlertObjects(PageableActiveAlertObjectRequest request)
        {
            try
            {
                return coreBusinessLayer.GetPageableActiveAlertObjects(request);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        
        /// <summary>
        /// Forwards the identifier and the view limitation ids and returns the remote ActiveAlert.
        /// </summary>
        public ActiveAlert GetActiveAlert(ActiveAlertUniqueidentifier activeAlertUniqIdentifier, IEnumerable<int> viewLimitationsIds)
        {
            try
            {
                return coreBusinessLayer.GetActiveAlert(activeAlertUniqIdentifier, viewLimitationsIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the object id and paging request and returns the remote history page.
        /// </summary>
        public AlertHistoryPage GetActiveAlertHistory(int alertObjectId, PageableActiveAlertRequest request)
        {
            try
            {
                return coreBusinessLayer.GetActiveAlertHistory(alertObjectId, request);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; fetches one definition as a DataTable.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public DataTable GetAdvancedAlert(Guid alertDefID)
        {
            try
            {
                return coreBusinessLayer.GetAdvancedAlert(alertDefID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards four strings, including the definition id as text, and
        /// returns the remote int.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public int UpdateAdvancedAlertNote(string alerfDefID, string activeObject, string objectType, string notes)
        {
            try
            {
                return coreBusinessLayer.UpdateAdvancedAlertNote(alerfDefID, activeObject, objectType, notes);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same four-string shape as UpdateAdvancedAlertNote, calling the remote AppendNoteToAlert.
        /// </summary>
        public int AppendNoteToAlert(string alerfDefID, string activeObject, string objectType, string note)
        {
            try
            {
                return coreBusinessLayer.AppendNoteToAlert(alerfDefID, activeObject, objectType, note);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards keys, account id and note text.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public void AcknowledgeAlertsWithNotes(List<string> alertKeys, string accountId, string notes)
        {
            try
            {
                coreBusinessLayer.AcknowledgeAlertsWithNotes(alertKeys, accountId, notes);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards six strings, ending with the method text, and returns the remote result object.
        /// </summary>
        public AlertAcknowledgeResult AcknowledgeAlert(string alerfDefId, string activeObject, string objectType, string accountId, string notes, string method)
        {
            try
            {
                return coreBusinessLayer.AcknowledgeAlert(alerfDefId, activeObject, objectType, accountId, notes, method);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// List-based variant of AcknowledgeAlert that returns the remote int.
        /// </summary>
        public int AcknowledgeAlertsWithMethod(List<string> alertKeys, string accountId, string notes, string method)
        {
            try
            {
                return coreBusinessLayer.AcknowledgeAlertsWithMethod(alertKeys, accountId, notes, method);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards object ids, account, notes and the caller-supplied timestamp; the time is not
        /// replaced with the local clock here.
        /// </summary>
        public int AcknowledgeAlertsV2(IEnumerable<int> alertObjectIds, string accountId, string notes, DateTime acknowledgeDateTime)
        {
            try
            {
                return coreBusinessLayer.AcknowledgeAlertsV2(alertObjectIds, accountId, notes, acknowledgeDateTime);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        /// <summary>
        /// Same as AcknowledgeAlertsV2 with a trailing method string.
        /// </summary>
        public int AcknowledgeAlertsWithMethodV2(IEnumerable<int> alertObjectIds, string accountId, string notes, DateTime acknowledgeDateTime, string method)
        {
            try
            {
                return coreBusinessLayer.AcknowledgeAlertsWithMethodV2(alertObjectIds, accountId, notes, acknowledgeDateTime, method);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards three strings and returns the remote settings.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public AlertNotificationSettings GetAlertNotificationSettings(string alertDefID, string netObjectType, string alertName)
        {
            try
            {
                return coreBusinessLayer.GetAlertNotificationSettings(alertDefID, netObjectType, alertName);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete setter paired with the getter above.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public void SetAlertNotificationSettings(string alertDefID, AlertNotificationSettings settings)
        {
            try
            {
                coreBusinessLayer.SetAlertNotificationSettings(alertDefID, settings);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; int-keyed getter with a property id, unlike the string-keyed
        /// advanced variant.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public AlertNotificationSettings GetBasicAlertNotificationSettings(int alertID, string netObjectType, int propertyID, string alertName)
        {
            try
            {
                return coreBusinessLayer.GetBasicAlertNotificationSettings(alertID, netObjectType, propertyID, alertName);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete setter paired with GetBasicAlertNotificationSettings.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public void SetBasicAlertNotificationSettings(int alertID, AlertNotificationSettings settings)
        {
            try
            {
                coreBusinessLayer.SetBasicAlertNotificationSettings(alertID, settings);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the entity type and object id array and returns the remote sequence
        /// unenumerated.
        /// </summary>
        public IEnumerable<AlertScopeItem> GetAllAlertsInObjectScope(string entityType, string[] objectIds)
        {
            try
            {
                return coreBusinessLayer.GetAllAlertsInObjectScope(entityType, objectIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Adds two load flags to GetAllAlertsInObjectScope, forwarded in the same order.
        /// </summary>
        public IEnumerable<AlertScopeItem> GetAllAlertsInObjectScopeWithParams(string entityType, string[] objectIds,
            bool loadActions, bool loadSchedules)
        {
            try
            {
                return coreBusinessLayer.GetAllAlertsInObjectScopeWithParams(entityType, objectIds, loadActions,
                    loadSchedules);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Inverse direction of the scope queries: forwards alert ids and returns the remote items.
        /// </summary>
        public IEnumerable<AlertScopeItem> GetObjectsInAlertScope(int[] alertIds)
        {
            try
            {
                return coreBusinessLayer.GetObjectsInAlertScope(alertIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote details for one alert id.
        /// </summary>
        public AlertScopeItemDetails GetAlertScopeDetails(int alertId)
        {
            try
            {
                return coreBusinessLayer.GetAlertScopeDetails(alertId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the id array and account id and returns the remote boolean.
        /// </summary>
        public Boolean UnacknowledgeAlerts(Int32[] alertObjectIds, string accountId)
        {
            try
            {
                return coreBusinessLayer.UnacknowledgeAlerts(alertObjectIds, accountId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote note text for one object id.
        /// </summary>
        public string GetAlertNote(int alertObjectId)
        {
            try
            {
                return coreBusinessLayer.GetAlertNote(alertObjectId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards id, account, note and caller-supplied timestamp; the remote boolean is returned
        /// as is.
        /// </summary>
        public Boolean SetAlertNote(int alertObjectId, string accountId, string note, DateTime modificationDateTime)
        {
            try
            {
                return coreBusinessLayer.SetAlertNote(alertObjectId, accountId, note, modificationDateTime);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same arguments as SetAlertNote but calls the remote AppendAlertNote.
        /// </summary>
        public Boolean AppendAlertNote(int alertObjectId, string accountId, string note, DateTime modificationDateTime)
        {
            try
            {
                return coreBusinessLayer.AppendAlertNote(alertObjectId, accountId, note, modificationDateTime);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// The three trailing flags all default to true, so a call with only content and user name
        /// forwards true for each of them.
        /// </summary>
        public AlertImportResult ImportAlert(string fileContent, string userName, 
            bool generateNewGuid = true, bool importIfExists = true, bool importSmtpServer = true)
        {
            try
            {
                return coreBusinessLayer.ImportAlert(fileContent, userName, generateNewGuid, importIfExists, importSmtpServer);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        
        /// <summary>
        /// Forwards all seven arguments in order, including the protection password, with no
        /// defaults.
        /// </summary>
        public AlertImportResult ImportAlertConfiguration(
            string fileContent,
            string user,
            bool generateNewGuid,
            bool importIfExists,
            bool importSmtpServer,
            bool stripSensitiveData,
            string protectionPassword)
        {
            try
            {
                return coreBusinessLayer.ImportAlertConfiguration(
                    fileContent,
                    user,
                    generateNewGuid,
                    importIfExists,
                    importSmtpServer,
                    stripSensitiveData,
                    protectionPassword);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote export string for the alert id.
        /// </summary>
        public string ExportAlert(int alertId)
        {
            try
            {
                return coreBusinessLayer.ExportAlert(alertId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Export variant carrying the strip flag and protection password to the remote call.
        /// </summary>
        public string ExportAlertConfiguration(int alertId, bool stripSensitiveData, string protectionPassword)
        {
            try
            {
                return coreBusinessLayer.ExportAlertConfiguration(alertId, stripSensitiveData, protectionPassword);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }


        /// <summary>
        /// Warning-level Obsolete; forwards the Guid and flag and returns the remote boolean.
        /// </summary>
        [Obsolete("Old alerting will be removed")]
        public bool RevertMigratedAlert(Guid alertRefId, bool enableInOldAlerting)
        {
            try
            {
                return coreBusinessLayer.RevertMigratedAlert(alertRefId, enableInOldAlerting);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        #region Software Notifications
        /// <summary>
        /// Returns the remote item for the Guid.
        /// </summary>
        public BlogItem GetBlogNotificationItem(Guid blogId)
        {
            try
            {
                return coreBusinessLayer.GetBlogNotificationItem(blogId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the result cap and the includeIgnored flag; the cap is not checked for zero or
        /// negative values here.
        /// </summary>
        public List<BlogItem> GetBlogNotificationItems(int maxResultsCount, bool includeIgnored)
        {
            try
            {
                return coreBusinessLayer.GetBlogNotificationItems(maxResultsCount, includeIgnored);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Parameterless remote call with no result.
        /// </summary>
        public void ForceBlogUpdatesCheck()
        {
            try
            {
                coreBusinessLayer.ForceBlogUpdatesCheck();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the post Guid together with the numeric post id.
        /// </summary>
        public BlogItem GetBlogNotificationItemForPost(Guid postGuid, long postId)
        {
            try
            {
                return coreBusinessLayer.GetBlogNotificationItemForPost(postGuid, postId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        #endregion
        #endregion

        #region ValteMex.Orion.Core.Discovery        
        /// <summary>
        /// Returns the remote configuration for the profile id.
        /// </summary>
        public DiscoveryConfiguration GetDiscoveryConfigurationByProfile(int profileID)
        {
            try
            {
                return coreBusinessLayer.GetDiscoveryConfigurationByProfile(profileID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// The out message is set only when the remote call returns; if it throws, the exception
        /// propagates after the handler runs.
        /// </summary>
        public bool TryConnectionWithJobScheduler(out String errorMessage)
        {
            try
            {
                return coreBusinessLayer.TryConnectionWithJobScheduler(out errorMessage);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the profile id to the remote deletion.
        /// </summary>
        public void DeleteDiscoveryResultsByProfile(int profileID)
        {
            try
            {
                coreBusinessLayer.DeleteDiscoveryResultsByProfile(profileID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        [Obsolete("Use DeleteOrionDiscoveryProfile", true)]
        public void DeleteDiscoveryProfile(Int32 profileID)
        {
        }

        /// <summary>
        /// Forwards status, filter type and the untyped filter value, plus two flags;
        /// thereIsMoreNodes is produced by the remote call and reaches the caller only on success.
        /// </summary>
        public List<DiscoveryResult> GetDiscoveryResultsList(DiscoveryNodeStatus status, DiscoveryResultsFilterType filterType, object filterValue, bool selectOnlyTopX, out bool thereIsMoreNodes, bool loadInterfacesAndVolumes)
        {
            try
            {
                return coreBusinessLayer.GetDiscoveryResultsList(status, filterType, filterValue, selectOnlyTopX, out thereIsMoreNodes, loadInterfacesAndVolumes);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote result base object for the profile id.
        /// </summary>
        public DiscoveryResultBase GetDiscoveryResult(Int32 profileId)
        {
            try
            {
                return coreBusinessLayer.GetDiscoveryResult(profileId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }        

        /// <summary>
        /// Sends the node and returns the node object the remote call produces, which may not be
        /// the same instance as the argument.
        /// </summary>
        public DiscoveryNode GetVolumesAndInterfacesForDiscoveryNode(DiscoveryNode discoveryNode)
        {
            try
            {
                return coreBusinessLayer.GetVolumesAndInterfacesForDiscoveryNode(discoveryNode);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote count for the status.
        /// </summary>
        public Int32 GetCountOfDiscoveryResults(DiscoveryNodeStatus status)
        {
            try
            {
                return coreBusinessLayer.GetCountOfDiscoveryResults(status);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of dates for the status.
        /// </summary>
        public List<DateTime> GetDiscoveryResultListOfDates(DiscoveryNodeStatus status)
        {
            try
            {
                return coreBusinessLayer.GetDiscoveryResultListOfDates(status);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of profile ids for the status.
        /// </summary>
        public List<Int32> GetDiscoveryResultListOfProfiles(DiscoveryNodeStatus status)
        {
            try
            {
                return coreBusinessLayer.GetDiscoveryResultListOfProfiles(status);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of machine type strings for the status.
        /// </summary>
        public List<String> GetDiscoveryResultListOfMachineTypes(DiscoveryNodeStatus status)
        {
            try
            {
                return coreBusinessLayer.GetDiscoveryResultListOfMachineTypes(status);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of ignored nodes.
        /// </summary>
        public List<DiscoveryIgnoredNode> GetDiscoveryIgnoredNodes()
        {
            try
            {
                return coreBusinessLayer.GetDiscoveryIgnoredNodes();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the node and returns the remote string result.
        /// </summary>
        public String AddDiscoveryIgnoredNode(DiscoveryNode discoverydNode)
        {
            try
            {
                return coreBusinessLayer.AddDiscoveryIgnoredNode(discoverydNode);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        /// <summary>
        /// Takes a DiscoveredNode, the newer model type, and returns the remote boolean.
        /// </summary>
        public bool AddDiscoveryIgnoredNodeNewDiscovery(DiscoveredNode discoveredNode)
        {
            try
            {
                return coreBusinessLayer.AddDiscoveryIgnoredNodeNewDiscovery(discoveredNode);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Batch form of the member above; the sequence is forwarded as is.
        /// </summary>
        public bool AddDiscoveryIgnoredNodesNewDiscovery(IEnumerable<DiscoveredNode> discoveredNodes)
        {
            try
            {
                return coreBusinessLayer.AddDiscoveryIgnoredNodesNewDiscovery(discoveredNodes);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the sequence of ignored nodes for deletion.
        /// </summary>
        public void DeleteDiscoveryIgnoredNodes(IEnumerable<DiscoveryIgnoredNode> ignoredNodes)
        {
            try
            {
                 coreBusinessLayer.DeleteDiscoveryIgnoredNodes(ignoredNodes);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Single-item form of DeleteDiscoveryIgnoredNodes.
        /// </summary>
        public void DeleteDiscoveryIgnoredNode(DiscoveryIgnoredNode ignoredNode)
        {
            try
            {
                coreBusinessLayer.DeleteDiscoveryIgnoredNode(ignoredNode);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Takes a DiscoveryNode rather than an ignored-node record, forwarded unchanged.
        /// </summary>
        public void RemoveDiscoveryNodeFromIgnored(DiscoveryNode discoveryNode)
        {
            try
            {
                coreBusinessLayer.RemoveDiscoveryNodeFromIgnored(discoveryNode);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the owning node with the interface and returns the remote boolean.
        /// </summary>
        public bool AddDiscoveryIgnoredInterface(DiscoveryNode discoveryNode, DiscoveryInterface discoveryInterface)
        {
            try
            {
                return coreBusinessLayer.AddDiscoveryIgnoredInterface(discoveryNode, discoveryInterface);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Volume counterpart of AddDiscoveryIgnoredInterface.
        /// </summary>
        public bool AddDiscoveryIgnoredVolume(DiscoveryNode discoveryNode, DiscoveryVolume discoveryVolume)
        {
            try
            {
                return coreBusinessLayer.AddDiscoveryIgnoredVolume(discoveryNode, discoveryVolume);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the ignored interface record and returns the remote boolean.
        /// </summary>
        public Boolean DeleteDiscoveryIgnoredInterface(DiscoveryIgnoredInterface discoveryIgnoredInterface)
        {
            try
            {
                return coreBusinessLayer.DeleteDiscoveryIgnoredInterface(discoveryIgnoredInterface);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Volume counterpart of DeleteDiscoveryIgnoredInterface.
        /// </summary>
        public Boolean DeleteDiscoveryIgnoredVolume(DiscoveryIgnoredVolume discoveryIgnoredVolume)
        {
            try
            {
                return coreBusinessLayer.DeleteDiscoveryIgnoredVolume(discoveryIgnoredVolume);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the profile id; returns when the remote call returns.
        /// </summary>
        public void CancelDiscovery(Int32 profileID)
        {
            try
            {
                 coreBusinessLayer.CancelDiscovery(profileID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; in this class it forwards to the remote
        /// CreateOneTimeDiscoveryJob with the six arguments, not to the WithCache member.
        /// </summary>
        [Obsolete("Use CreateOneTimeDiscoveryJobWithCache. This proxies to CreateOneTimeDiscoveryJobWithCache(.., DiscoveryCacheConfiguration.EnableCaching)")]
        public Guid CreateOneTimeDiscoveryJob(Int32? nodeId, UInt32? snmpPort, ValteMex.Orion.Core.Models.Credentials.SNMPVersion? preferredSnmpVersion, IPAddress ip, Int32 engineId, List<ValteMex.Orion.Core.SharedCredentials.Credential> credentials )
        {

            try
            {
                return coreBusinessLayer.CreateOneTimeDiscoveryJob(nodeId, snmpPort, preferredSnmpVersion, ip, engineId, credentials);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same six arguments as the obsolete overload plus a cache configuration, forwarded in
        /// order, returning the remote job Guid.
        /// </summary>
        public Guid CreateOneTimeDiscoveryJobWithCache(Int32? nodeId, UInt32? snmpPort, ValteMex.Orion.Core.Models.Credentials.SNMPVersion? preferredSnmpVersion, IPAddress ip, Int32 engineId, List<ValteMex.Orion.Core.SharedCredentials.Credential> credentials, DiscoveryCacheConfiguration cacheConfiguration)
        {

            try
            {
                return coreBusinessLayer.CreateOneTimeDiscoveryJobWithCache(nodeId, snmpPort, preferredSnmpVersion, ip, engineId, credentials, cacheConfiguration);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }

        }

        /// <summary>
        /// Configuration-object overload; forwards the job and cache configurations and returns the
        /// remote Guid.
        /// </summary>
        public Guid CreateOneTimeDiscoveryJobWithCache(OneTimeDiscoveryJobConfiguration jobConfiguration, DiscoveryCacheConfiguration cacheConfiguration)
        {

            try
            {
                return coreBusinessLayer.CreateOneTimeDiscoveryJobWithCache(jobConfiguration, cacheConfiguration);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the sequence of entries and returns the remote string result.
        /// </summary>
        public string ValidateBulkList(IEnumerable<string> bulkList)
        {
            try
            {
                return coreBusinessLayer.ValidateBulkList(bulkList);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards router, credential list and engine id; errorMessage reaches the caller only
        /// when the remote call returns.
        /// </summary>
        public List<Subnet> FindRouterSubnets(string router, List<SnmpEntry> credentials, int  engineId, out string errorMessage)
        {
            try
            {
                return coreBusinessLayer.FindRouterSubnets(router, credentials, engineId, out errorMessage );
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Error-level Obsolete; code outside the class that calls it does not compile.
        /// </summary>
        [Obsolete("There is no longer a sigle license count value.  Use FeatureManager to get the license limits for each element type.", true)]
        public Int32 GetLicenseCount()
        {
            try
            {
                return coreBusinessLayer.GetLicenseCount();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Parameterless remote call with no result.
        /// </summary>
        public void ValidateProfilesTimeout()
        {
            try
            {
                 coreBusinessLayer.ValidateProfilesTimeout();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of SnmpEntry objects.
        /// </summary>
        public List<SnmpEntry> GetAllCredentials()
        {
            try
            {
                return this.coreBusinessLayer.GetAllCredentials();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote Intervals object.
        /// </summary>
        public Intervals GetSettingsPollingIntervals()
        {
            try
            {
                return this.coreBusinessLayer.GetSettingsPollingIntervals();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the profile id and the immediate-run flag and returns the remote result.
        /// </summary>
        public CreateDiscoveryJobResult CreateOrionDiscoveryJob(Int32 profileID, bool executeImmediately)
        {
            try
            {
                return this.coreBusinessLayer.CreateOrionDiscoveryJob(profileID, executeImmediately);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote progress for the profile id; each call is a fresh remote query.
        /// </summary>
        public OrionDiscoveryJobProgressInfo GetOrionDiscoveryJobProgress(Int32 profileID)
        {
            try
            {
                return this.coreBusinessLayer.GetOrionDiscoveryJobProgress(profileID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Progress lookup keyed by the import Guid rather than a profile id.
        /// </summary>
        public DiscoveryImportProgressInfo GetOrionDiscoveryImportProgress(Guid importID)
        {
            try
            {
                return this.coreBusinessLayer.GetOrionDiscoveryImportProgress(importID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }


        /// <summary>
        /// Forwards the import Guid with the result object and returns the remote status.
        /// </summary>
        public StartImportStatus ImportOrionDiscoveryResults(Guid importId, DiscoveryResultBase result)
        {
            try
            {
                return this.coreBusinessLayer.ImportOrionDiscoveryResults(importId, result);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the configuration and the list of plugin configuration strings, returning the
        /// remote int.
        /// </summary>
        public Int32 CreateOrionDiscoveryProfileFromConfigurationStrings(DiscoveryConfiguration configurationWithoutPluginInformation, List<string> discoveryPluginConfigurationBaseItems)
        {
            try
            {
                return this.coreBusinessLayer.CreateOrionDiscoveryProfileFromConfigurationStrings(configurationWithoutPluginInformation, discoveryPluginConfigurationBaseItems);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the configuration and returns the remote int.
        /// </summary>
        public int CreateOrionDiscoveryProfile(DiscoveryConfiguration configuration)
        {
            try
            {
                return this.coreBusinessLayer.CreateOrionDiscoveryProfile(configuration);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the configuration; nothing is returned.
        /// </summary>
        public void UpdateOrionDiscoveryProfile(DiscoveryConfiguration configuration)
        {
            try
            {
                this.coreBusinessLayer.UpdateOrionDiscoveryProfile(configuration);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the profile id to the remote deletion.
        /// </summary>
        public void DeleteOrionDiscoveryProfile(Int32 profileID)
        {
            try
            {
                this.coreBusinessLayer.DeleteOrionDiscoveryProfile(profileID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Remove the hidden discovery profile with the given name
        /// </summary>
        public void DeleteHiddenOrionDiscoveryProfilesByName(String profileName)
        {
            // The name is passed through unchanged; how many profiles match it is decided by the
            // remote call.
            try
            {
                this.coreBusinessLayer.DeleteHiddenOrionDiscoveryProfilesByName(profileName);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same signature shape as GetDiscoveryConfigurationByProfile but calls a different remote
        /// member.
        /// </summary>
        public DiscoveryConfiguration GetOrionDiscoveryConfigurationByProfile(Int32 profileID)
        {
            try
            {
                return this.coreBusinessLayer.GetOrionDiscoveryConfigurationByProfile(profileID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the profile id to the remote CancelOrionDiscovery.
        /// </summary>
        public void CancelOrionDiscovery(Int32 profileID)
        {
            try
            {
                this.coreBusinessLayer.CancelOrionDiscovery(profileID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }


        /// <summary>
        /// Out parameter behaves as in TryConnectionWithJobScheduler: set only when the remote call
        /// returns.
        /// </summary>
        public bool TryConnectionWithJobSchedulerV2(out String errorMessage)
        {
            try
            {
                return coreBusinessLayer.TryConnectionWithJobSchedulerV2(out errorMessage);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list typed with the Credentials namespace variant of
        /// SnmpCredentialsV2.
        /// </summary>
        public List<ValteMex.Orion.Core.Models.Credentials.SnmpCredentialsV2> GetSharedSnmpV2Credentials(string owner)
        {
            try
            {
                return this.coreBusinessLayer.GetSharedSnmpV2Credentials(owner);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        /// <summary>
        /// Returns the remote list of SnmpCredentialsV3 for the owner.
        /// </summary>
        public List<SnmpCredentialsV3> GetSharedSnmpV3Credentials(string owner)
        {
            try
            {
                return this.coreBusinessLayer.GetSharedSnmpV3Credentials(owner);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote wrapper object for the job Guid.
        /// </summary>
        public DiscoveredObjectTreeWcfWrapper GetOneTimeJobResult(Guid jobId)
        {
            try
            {
                return this.coreBusinessLayer.GetOneTimeJobResult(jobId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote progress for the job Guid.
        /// </summary>
        public OrionDiscoveryJobProgressInfo GetOneTimeJobProgress(Guid jobId)
        {
            try
            {
                return this.coreBusinessLayer.GetOneTimeJobProgress(jobId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards job Guid and node id and returns the remote string-to-int dictionary.
        /// </summary>
        public Dictionary<String, int> AutoImportOneTimeJobResult(Guid jobId, int nodeId)
        {
            try
            {
                return this.coreBusinessLayer.AutoImportOneTimeJobResult(jobId, nodeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Overload without tags, forwarding the selection tree and node id.
        /// </summary>
        public Dictionary<String, int> ImportOneTimeJobResult(DiscoveredObjectTreeWcfWrapper treeOfSelection, int nodeId)
        {
            try
            {
                return this.coreBusinessLayer.ImportOneTimeJobResult(treeOfSelection, nodeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        /// <summary>
        /// Overload with a read-only tag collection, forwarded as the third argument.
        /// </summary>
        public Dictionary<String, int> ImportOneTimeJobResult(DiscoveredObjectTreeWcfWrapper treeOfSelection, int nodeId,
            IReadOnlyCollection<string> tags)
        {
            try
            {
                return this.coreBusinessLayer.ImportOneTimeJobResult(treeOfSelection, nodeId, tags);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of credentials for the owner.
        /// </summary>
        public List<UsernamePasswordCredential> GetSharedWmiCredentials(string owner)
        {
            try
            {
                return this.coreBusinessLayer.GetSharedWmiCredentials(owner);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote dictionary of counts.
        /// </summary>
        public Dictionary<string, int> GetElementsManagedCount()
        {
            try
            {
                return this.coreBusinessLayer.GetElementsManagedCount();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Sends the result and returns the object the remote call produces, which may not be the
        /// instance passed in.
        /// </summary>
        public DiscoveryResultBase FilterIgnoredItems(DiscoveryResultBase result)
        {
            try
            {
                return this.coreBusinessLayer.FilterIgnoredItems(result);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the credential id list and returns the remote list of profile ids.
        /// </summary>
        public List<int> GetProfileIDsUsingCredentials(List<int> credentialIdList)
        {
            try
            {
                return this.coreBusinessLayer.GetProfileIDsUsingCredentials(credentialIdList);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the list and returns the remote list, which may not be the same list instance.
        /// </summary>
        public List<DiscoveryResult> ConvertScheduledDiscoveryResults(List<DiscoveryResult> scheduledResults)
        {
            try
            {
                return this.coreBusinessLayer.ConvertScheduledDiscoveryResults(scheduledResults);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the profile id filter list; nothing is returned.
        /// </summary>
        public void UpdateSelectedDiscoveryJobs(List<int> profileIdsFilter)
        {
            try
            {
                this.coreBusinessLayer.UpdateSelectedDiscoveryJobs(profileIdsFilter);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the list of results and returns the remote dictionary of counts.
        /// </summary>
        public Dictionary<string, int> GetAlreadyManagedElementCount(List<DiscoveryResultBase> discoveryResults)
        {
            try
            {
                return this.coreBusinessLayer.GetAlreadyManagedElementCount(discoveryResults);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Despite the name, this layer calls the remote member synchronously and returns when it
        /// returns; no task is started here.
        /// </summary>
        public void RequestScheduledDiscoveryNetObjectStatusUpdateAsync()
        {
            try
            {
                coreBusinessLayer.RequestScheduledDiscoveryNetObjectStatusUpdateAsync();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the profile id and the delete-after-import flag.
        /// </summary>
        public void ImportDiscoveryResultForProfile(int profileID, bool deleteProfileAfterImport)
        {
            try
            {
                this.coreBusinessLayer.ImportDiscoveryResultForProfile(profileID, deleteProfileAfterImport);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of group definitions.
        /// </summary>
        public List<DiscoveryItemGroupDefinition> GetDiscoveryScheduledImportGroupDefinitions()
        {
            try
            {
                return this.coreBusinessLayer.GetDiscoveryScheduledImportGroupDefinitions();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the import configuration and returns the remote Guid.
        /// </summary>
        public Guid ImportDiscoveryResultsForConfiguration(DiscoveryImportConfiguration importCfg)
        {
            try
            {
                return this.coreBusinessLayer.ImportDiscoveryResultsForConfiguration(importCfg);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the access object and returns the remote ValidationResult from the Core.Models
        /// namespace.
        /// </summary>
        public ValteMex.Orion.Core.Models.ValidationResult ValidateActiveDirectoryAccess(ActiveDirectoryAccess access)
        {
            try
            {
                return this.coreBusinessLayer.ValidateActiveDirectoryAccess(access);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of organizational units for the access object.
        /// </summary>
        public List<OrganizationalUnit> GetActiveDirectoryOrganizationUnits(ActiveDirectoryAccess access)
        {
            try
            {
                return this.coreBusinessLayer.GetActiveDirectoryOrganizationUnits(access);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote per-unit counts for the access object.
        /// </summary>
        public List<OrganizationalUnitCountOfComputers> GetCountOfComputers(ActiveDirectoryAccess access)
        {
            try
            {
                return this.coreBusinessLayer.GetCountOfComputers(access);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the host name and preferred address family; any name resolution happens
        /// remotely, not on this machine.
        /// </summary>
        public IPAddress GetHostAddress(string hostName, AddressFamily preferredAddressFamily)
        {
            try
            {
                return this.coreBusinessLayer.GetHostAddress(hostName, preferredAddressFamily);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Parameterless remote call with no result.
        /// </summary>
        public void CleanOneTimeJobResults()
        {
            try
            {
                this.coreBusinessLayer.CleanOneTimeJobResults();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        #endregion ValteMex.Orion.Discovery

        /// <summary>
        /// Returns the remote DataTable of event types.
        /// </summary>
        public DataTable GetEventTypesTable()
        {
            try
            {
                return coreBusinessLayer.GetEventTypesTable();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the parameter object and returns the remote DataTable.
        /// </summary>
        public DataTable GetEventsTable(GetEventsParameter param)
        {
            try
            {
                return coreBusinessLayer.GetEventsTable(param);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same parameter type as GetEventsTable but calls the remote GetEvents.
        /// </summary>
        public DataTable GetEvents(GetEventsParameter param)
        {
            try
            {
                return coreBusinessLayer.GetEvents(param);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the list of event ids.
        /// </summary>
        public void AcknowledgeEvents(List<int> events)
        {
            try
            {
                coreBusinessLayer.AcknowledgeEvents(events);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards object id, type, date range and limitation ids in order; the range is not
        /// checked here.
        /// </summary>
        public DataTable GetEventSummaryTable(int netObjectID, string netObjectType, DateTime fromDate, DateTime toDate,
            List<int> limitationIDs)
        {
            try
            {
                return coreBusinessLayer.GetEventSummaryTable(netObjectID, netObjectType, fromDate, toDate, limitationIDs);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of engine info objects.
        /// </summary>
        public List<JobEngineInfo> EnumerateJobEngines()
        {
            try
            {
                return coreBusinessLayer.EnumerateJobEngines();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote info for one engine id.
        /// </summary>
        public JobEngineInfo GetEngine(int engineId)
        {
            try
            {
                return coreBusinessLayer.GetEngine(engineId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same key as GetEngine but calls the remote variant that includes polling settings.
        /// </summary>
        public JobEngineInfo GetEngineWithPollingSettings(int engineId)
        {
            try
            {
                return coreBusinessLayer.GetEngineWithPollingSettings(engineId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Maps the net object string to the engine id returned by the remote call.
        /// </summary>
        public int GetEngineIdForNetObject(string netObject)
        {
            try
            {
                return coreBusinessLayer.GetEngineIdForNetObject(netObject);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the net object id string; nothing is returned.
        /// </summary>
        public void PollNow(string netObjectId)
        {
            try
            {
                coreBusinessLayer.PollNow(netObjectId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the net object id with a job key string.
        /// </summary>
        public void JobNowByJobKey(string netObjectId, string jobKey)
        {
            try
            {
                coreBusinessLayer.JobNowByJobKey(netObjectId, jobKey);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same input as PollNow but returns the remote string result.
        /// </summary>
        public string PollNodeNow(string netObjectId)
        {
            try
            {
                return coreBusinessLayer.PollNodeNow(netObjectId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the net object id string to the remote CancelNow.
        /// </summary>
        public void CancelNow(string netObjectId)
        {
            try
            {
                coreBusinessLayer.CancelNow(netObjectId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Single-id form of RemoveNetObjects.
        /// </summary>
        public void RemoveNetObject(string netObjectId)
        {
            try
            {
                coreBusinessLayer.RemoveNetObject(netObjectId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the list of id strings unchanged.
        /// </summary>
        public void RemoveNetObjects(List<String> netObjectIds)
        {
            try
            {
                coreBusinessLayer.RemoveNetObjects(netObjectIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the net object id string to the remote Rediscover.
        /// </summary>
        public void Rediscover(string netObjectId)
        {
            try
            {
                coreBusinessLayer.Rediscover(netObjectId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Parameterless remote call with no result.
        /// </summary>
        public void RefreshSettingsFromDatabase()
        {
            try
            {
                coreBusinessLayer.RefreshSettingsFromDatabase();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards four intervals in fixed order: node, interface, volume, rediscovery; the ints
        /// are not range-checked here.
        /// </summary>
        public void ApplyPollingIntervals(int nodePollInterval, int interfacePollInterval, int volumePollInterval, int rediscoveryInterval)
        {
            try
            {
                coreBusinessLayer.ApplyPollingIntervals(nodePollInterval, interfacePollInterval, volumePollInterval, rediscoveryInterval);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Three-interval counterpart without the rediscovery value.
        /// </summary>
        public void ApplyStatPollingIntervals(int nodePollInterval, int interfacePollInterval, int volumePollInterval)
        {
            try
            {
                coreBusinessLayer.ApplyStatPollingIntervals(nodePollInterval, interfacePollInterval, volumePollInterval);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards engine id and node id array and returns the remote int.
        /// </summary>
        public int UpdateNodesPollingEngine(int engineId, int[] nodeIds)
        {
            try
            {
                return coreBusinessLayer.UpdateNodesPollingEngine(engineId, nodeIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the page type and limitation ids and returns the remote node list.
        /// </summary>
        public List<Node> GetNetworkDevices(CorePageType pageType, List<int> limitationIDs)
        {
            try
            {
                return coreBusinessLayer.GetNetworkDevices(pageType, limitationIDs);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same inputs as GetNetworkDevices but returns the remote id-to-name dictionary.
        /// </summary>
        public Dictionary<int, string> GetNetworkDeviceNamesForPage(CorePageType pageType, List<int> limitationIDs)
        {
            try
            {
                return coreBusinessLayer.GetNetworkDeviceNamesForPage(pageType, limitationIDs);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Adds the includeBasic flag to the inputs of GetNetworkDeviceNamesForPage.
        /// </summary>
        public Dictionary<int, string> GetDeviceNamesForPage(CorePageType pageType, List<int> limitationIDs, bool includeBasic)
        {
            try
            {
                return coreBusinessLayer.GetDeviceNamesForPage(pageType, limitationIDs, includeBasic);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards limitation ids and returns the remote string dictionary.
        /// </summary>
        public Dictionary<string, string> GetNetworkDeviceTypes(List<int> limitationIDs)
        {
            try
            {
                return coreBusinessLayer.GetNetworkDeviceTypes(limitationIDs);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards limitation ids and returns the remote list of vendor strings.
        /// </summary>
        public List<string> GetAllVendors(List<int> limitationIDs)
        {
            try
            {
                return coreBusinessLayer.GetAllVendors(limitationIDs);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote item for the renewal Guid.
        /// </summary>
        public MaintenanceRenewalItem GetMaintenanceRenewalNotificationItem(Guid renewalId)
        {
            try
            {
                return coreBusinessLayer.GetMaintenanceRenewalNotificationItem(renewalId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the includeIgnored flag and returns the remote list.
        /// </summary>
        public List<MaintenanceRenewalItem> GetMaintenanceRenewalNotificationItems(bool includeIgnored)
        {
            try
            {
                return coreBusinessLayer.GetMaintenanceRenewalNotificationItems(includeIgnored);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Parameterless remote lookup returning one item.
        /// </summary>
        public MaintenanceRenewalItem GetLatestMaintenanceRenewalItem()
        {
            try
            {
                return coreBusinessLayer.GetLatestMaintenanceRenewalItem();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote status object.
        /// </summary>
        public MaintenanceRenewalsCheckStatus GetMaintenanceRenewalsCheckStatus()
        {
            try
            {
                return coreBusinessLayer.GetMaintenanceRenewalsCheckStatus();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Parameterless remote call with no result.
        /// </summary>
        public void ForceMaintenanceRenewalsCheck()
        {
            try
            {
                coreBusinessLayer.ForceMaintenanceRenewalsCheck();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        #region ValteMex.Orion.NetObjects

        /// <summary>
        /// Forwards the node id to the remote deletion.
        /// </summary>
        public void DeleteNode(int nodeId)
        {
            try
            {
                coreBusinessLayer.DeleteNode(nodeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards node id and date range and returns the remote float; the range is not checked
        /// here.
        /// </summary>
        public float GetAvailability(int nodeID, DateTime startDate, DateTime endDate)
        {
            try
            {
                return coreBusinessLayer.GetAvailability(nodeID, startDate, endDate);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of field names.
        /// </summary>
        public List<string> GetNodeFields()
        {
            try
            {
                return coreBusinessLayer.GetNodeFields();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the includeMemo flag and returns the remote list.
        /// </summary>
        public List<String> GetCustomPropertyFields(bool includeMemo)
        {
            try
            {
                return coreBusinessLayer.GetCustomPropertyFields(includeMemo);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote string dictionary.
        /// </summary>
        public Dictionary<string, string> GetVendors()
        {
            try
            {
                return coreBusinessLayer.GetVendors();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards node with both flags and returns the remote Node.
        /// </summary>
        [Obsolete]
        public Node InsertNodeWithFaultContract(Node node, bool allowDuplicates, bool reportIndication)
        {
            try
            {
                return coreBusinessLayer.InsertNodeWithFaultContract(node, allowDuplicates, reportIndication);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete two-argument form, calling the remote overload of the same name.
        /// </summary>
        [Obsolete]
        public Node InsertNodeWithFaultContract(Node node, bool allowDuplicates)
        {
            try
            {
                return coreBusinessLayer.InsertNodeWithFaultContract(node, allowDuplicates);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; delegates to the two-argument overload in this class, so the
        /// handling and rethrow happen there.
        /// </summary>
        [Obsolete]
        public Node InsertNodeWithFaultContract(Node node)
        {
            // Fixes allowDuplicates to false for this short form.
            return this.InsertNodeWithFaultContract(node, false);
        }

        /// <summary>
        /// Forwards the node and the duplicates flag and returns the Node the remote call produces,
        /// which may not be the instance passed in.
        /// </summary>
        public Node InsertNode(Node node, bool allowduplicates)
        {
            try
            {
                return coreBusinessLayer.InsertNode(node, allowduplicates);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Delegates to the two-argument overload above, which supplies the try/catch.
        /// </summary>
        public Node InsertNode(Node node)
        {
            // Duplicates are disallowed by default.
            return this.InsertNode(node, false);
        }

        /// <summary>
        /// Forwards the node and returns the Node from the remote call.
        /// </summary>
        public Node InsertNodeAndGenericPollers(Node node)
        {
            try
            {
                return coreBusinessLayer.InsertNodeAndGenericPollers(node);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the node id with the poller name array.
        /// </summary>
        public void AddPollersForNode(int nodeId, String[] newPollers)
        {
            try
            {
                coreBusinessLayer.AddPollersForNode(nodeId, newPollers);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards node id and subtype to the remote add call.
        /// </summary>
        public void AddBasicPollersForNode(int nodeId, NodeSubType nodeSubtType)
        {
            try
            {
                coreBusinessLayer.AddBasicPollersForNode(nodeId, nodeSubtType);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Inverse of AddBasicPollersForNode with the same argument pair.
        /// </summary>
        public void RemoveBasicPollersForNode(int nodeId, NodeSubType nodeSubType)
        {
            try
            {
                coreBusinessLayer.RemoveBasicPollersForNode(nodeId, nodeSubType);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the node; nothing is returned.
        /// </summary>
        public void UpdateNode(Node node)
        {
            try
            {
                coreBusinessLayer.UpdateNode(node);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote Node for the id.
        /// </summary>
        public Node GetNode(int nodeId)
        {
            try
            {
                return coreBusinessLayer.GetNode(nodeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the two include flags with the id.
        /// </summary>
        public Node GetNodeWithOptions(int nodeId, bool getInterfaces, bool getVolumes)
        {
            try
            {
                return coreBusinessLayer.GetNodeWithOptions(nodeId, getInterfaces, getVolumes);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote boolean for the node id.
        /// </summary>
        public bool IsNodeWireless(int nodeId)
        {
            try
            {
                return coreBusinessLayer.IsNodeWireless(nodeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote boolean for the node id.
        /// </summary>
        public bool IsNodeEnergyWise(int nodeId)
        {
            try
            {
                return coreBusinessLayer.IsNodeEnergyWise(nodeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote Nodes collection, with no filter applied here.
        /// </summary>
        public Nodes GetAllNodes()
        {
            try
            {
                return coreBusinessLayer.GetAllNodes();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of ids; the order is the one the remote side produces.
        /// </summary>
        public List<Int32> GetSortedNodeIDs()
        {
            try
            {
                return coreBusinessLayer.GetSortedNodeIDs();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the node and returns the remote Resources object.
        /// </summary>
        public Resources ListResources(Node node)
        {
            try
            {
                return coreBusinessLayer.ListResources(node);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns a Guid from the remote call; paired with GetListResourcesStatus, which takes
        /// that Guid.
        /// </summary>
        public Guid BeginListResources(Node node)
        {
            try
            {
                return coreBusinessLayer.BeginListResources(node);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Like BeginListResources with an includeInterfaces flag forwarded alongside the node.
        /// </summary>
        public Guid BeginCoreListResources(Node node, bool includeInterfaces)
        {
            try
            {
                return coreBusinessLayer.BeginCoreListResources(node, includeInterfaces);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Takes the Guid returned by one of the Begin calls above and returns the remote status.
        /// </summary>
        public ListResourcesStatus GetListResourcesStatus(Guid listResourcesOperationId)
        {
            try
            {
                return coreBusinessLayer.GetListResourcesStatus(listResourcesOperationId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards property name, account id and the filter dictionary and returns the remote
        /// counts.
        /// </summary>
        public Dictionary<String, Int32> GetValuesAndCountsForNodePropertyFiltered(String property, String accountId, Dictionary<String, Object> filters)
        {
            try
            {
                return coreBusinessLayer.GetValuesAndCountsForNodePropertyFiltered(property, accountId, filters);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Unfiltered form of the member above.
        /// </summary>
        public Dictionary<String, Int32> GetValuesAndCountsForNodeProperty(String property, String accountId)
        {
            try
            {
                return coreBusinessLayer.GetValuesAndCountsForNodeProperty(property, accountId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

		/// <summary>
		/// Adds a CultureInfo, forwarded as given, to the unfiltered form.
		/// </summary>
		public Dictionary<String, Int32> GetCultureSpecificValuesAndCountsForNodeProperty(String property, String accountId, System.Globalization.CultureInfo culture)
		{
			try
			{
				return coreBusinessLayer.GetCultureSpecificValuesAndCountsForNodeProperty(property, accountId, culture);
			}
			catch (Exception exc)
			{
			    exceptionDelegate(exc);
				throw;
			}
		}

        /// <summary>
        /// Forwards the filter dictionary with the two include flags and returns the remote Nodes.
        /// </summary>
        public Nodes GetNodesFiltered(Dictionary<String, Object> filterValues, Boolean includeInterfaces, Boolean includeVolumes)
        {
            try
            {
                return coreBusinessLayer.GetNodesFiltered(filterValues, includeInterfaces, includeVolumes);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the id array and returns the remote Nodes.
        /// </summary>
        public Nodes GetNodesByIds(int[] nodeIds)
        {
            try
            {
                return coreBusinessLayer.GetNodesByIds(nodeIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote string dictionary.
        /// </summary>
        public Dictionary<string, string> GetVendorIconFileNames()
        {
            try
            {
                return coreBusinessLayer.GetVendorIconFileNames();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the field name and returns the remote list.
        /// </summary>
        public List<string> GetNodeDistinctValuesForField(string fieldName)
        {
            try
            {
                return coreBusinessLayer.GetNodeDistinctValuesForField(fieldName);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote hardware type for the node id.
        /// </summary>
        public NodeHardwareType GetNodeHardwareType(int nodeId)
        {
            try
            {
                return coreBusinessLayer.GetNodeHardwareType(nodeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards interval then engine id; both are plain ints, so their order at the call site
        /// matters.
        /// </summary>
        public void BulkUpdateNodePollingInterval(int pollInterval, int engineId)
        {
            try
            {
                coreBusinessLayer.BulkUpdateNodePollingInterval(pollInterval, engineId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the node id with the requested property names and returns the remote
        /// name-to-value dictionary.
        /// </summary>
        public Dictionary<string, object> GetNodeCustomProperties(int nodeId, ICollection<string> properties)
        {
            try
            {
                return coreBusinessLayer.GetNodeCustomProperties(nodeId, properties);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }


        /// <summary>
        /// Forwards eight values in order, covering sort column, direction, page number, page size
        /// and search text, and returns the remote DataTable.
        /// </summary>
        public System.Data.DataTable GetPagebleNodes(string property, string type, string val, string column, string direction, int number, int size, string searchText)
        {
            try
            {
                return coreBusinessLayer.GetPagebleNodes(property, type, val, column, direction, number, size, searchText);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Count companion of GetPagebleNodes using the same property, type, value and search text.
        /// </summary>
        public int GetNodesCount(string property, string type, string val, string searchText)
        {
            try
            {
                return coreBusinessLayer.GetNodesCount(property, type, val, searchText);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the property and type strings and returns the remote DataTable.
        /// </summary>
        public DataTable GetGroupsByNodeProperty(string property, string propertyType)
        {
            try
            {
                return coreBusinessLayer.GetGroupsByNodeProperty(property, propertyType);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }


        /// <summary>
        /// Parameterless remote call with no result.
        /// </summary>
        public void ReflowAllNodeChildStatus()
        {
            try
            {
                coreBusinessLayer.ReflowAllNodeChildStatus();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the address string and returns the remote name.
        /// </summary>
        public string ResolveNodeNameByIP(string ipAddress)
        {
            try
            {
                return coreBusinessLayer.ResolveNodeNameByIP(ipAddress);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards node id, page number and page size and returns the remote DataTable.
        /// </summary>
        public DataTable GetNodeCPUsByPercentLoad(int nodeId, int pageNumber, int pageSize)
        {
            try
            {
                return coreBusinessLayer.GetNodeCPUsByPercentLoad(nodeId, pageNumber, pageSize);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards node ids as strings rather than ints and returns the remote DataTable.
        /// </summary>
        public DataTable GetNodesCpuIndexCounts(List<string> nodeIds)
        {
            try
            {
                return this.coreBusinessLayer.GetNodesCpuIndexCounts(nodeIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards id, account, note and caller-supplied timestamp and returns the remote boolean.
        /// </summary>
        public bool AddNodeNote(int nodeId, String accountId, String note, DateTime modificationDateTime)
        {
            try
            {
                return coreBusinessLayer.AddNodeNote(nodeId, accountId, note, modificationDateTime);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the paging request and returns the remote page.
        /// </summary>
        public NodeNotesPage GetNodeNotes(PageableNodeNoteRequest request)
        {
            try
            {
                 return coreBusinessLayer.GetNodeNotes(request);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        #endregion ValteMex.Orion.NetObjects


        /// <summary>
        /// Returns the remote count for the type Guid.
        /// </summary>
        public int GetAvailableNotificationItemsCountByType(Guid typeId)
        {
            try
            {
                return coreBusinessLayer.GetAvailableNotificationItemsCountByType(typeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote dictionary of counts keyed by type Guid.
        /// </summary>
        public Dictionary<Guid, int> GetAvailableNotificationItemsCounts()
        {
            try
            {
                return coreBusinessLayer.GetAvailableNotificationItemsCounts();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards one notification Guid.
        /// </summary>
        public void IgnoreNotificationItem(Guid notificationId)
        {
            try
            {
                coreBusinessLayer.IgnoreNotificationItem(notificationId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// List form of IgnoreNotificationItem.
        /// </summary>
        public void IgnoreNotificationItems(List<Guid> notificationIds)
        {
            try
            {
                coreBusinessLayer.IgnoreNotificationItems(notificationIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the item Guid, account id and cut-off time supplied by the caller.
        /// </summary>
        public void AcknowledgeNotificationItem(Guid notificationId, string byAccountId, DateTime createdBefore)
        {
            try
            {
                coreBusinessLayer.AcknowledgeNotificationItem(notificationId, byAccountId, createdBefore);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Type-wide form of AcknowledgeNotificationItem with the same account and cut-off
        /// arguments.
        /// </summary>
        public void AcknowledgeNotificationItemsByType(Guid typeId, string byAccountId, DateTime createdBefore)
        {
            try
            {
                coreBusinessLayer.AcknowledgeNotificationItemsByType(typeId, byAccountId, createdBefore);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// No id or type: forwards only account id and cut-off time.
        /// </summary>
        public void AcknowledgeAllNotificationItems(string byAccountId, DateTime createdBefore)
        {
            try
            {
                coreBusinessLayer.AcknowledgeAllNotificationItems(byAccountId, createdBefore);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of header items.
        /// </summary>
        public List<HeaderNotificationItem> GetLatestNotificationItemsWithCount()
        {
            try
            {
                return coreBusinessLayer.GetLatestNotificationItemsWithCount();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the type Guid and includeIgnored flag and returns the remote list.
        /// </summary>
        public List<NotificationItem> GetNotificationItemsByType(Guid typeId, bool includeIgnored)
        {
            try
            {
                return coreBusinessLayer.GetNotificationItemsByType(typeId, includeIgnored);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the item; nothing is returned.
        /// </summary>
        public void InsertNotificationItem(NotificationItem item)
        {
            try
            {
                coreBusinessLayer.InsertNotificationItem(item);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the item; nothing is returned.
        /// </summary>
        public void UpdateNotificationItem(NotificationItem item)
        {
            try
            {
                coreBusinessLayer.UpdateNotificationItem(item);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the Guid and returns the remote boolean.
        /// </summary>
        public Boolean DeleteNotificationItemById(Guid itemId)
        {
            try
            {
                return coreBusinessLayer.DeleteNotificationItemById(itemId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote item for the Guid.
        /// </summary>
        public NotificationItem GetNotificationItemById(Guid itemId)
        {
            try
            {
                return coreBusinessLayer.GetNotificationItemById(itemId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        #region ValteMex.Orion.NetObjects.Pollers

        /// <summary>
        /// Forwards the assignment and returns the remote int.
        /// </summary>
        public int InsertPoller(PollerAssignment poller)
        {
            try
            {
                return coreBusinessLayer.InsertPoller(poller);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the poller id to the remote deletion.
        /// </summary>
        public void DeletePoller(int pollerID)
        {
            try
            {
                coreBusinessLayer.DeletePoller(pollerID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote assignment for the poller id.
        /// </summary>
        public PollerAssignment GetPoller(int pollerID)
        {
            try
            {
                return coreBusinessLayer.GetPoller(pollerID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote assignments for the node id.
        /// </summary>
        public PollerAssignments GetPollersForNode(int nodeId)
        {
            try
            {
                return coreBusinessLayer.GetPollersForNode(nodeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same key as GetPollersForNode but calls the remote GetAllPollersForNode.
        /// </summary>
        public PollerAssignments GetAllPollersForNode(int nodeId)
        {
            try
            {
                return coreBusinessLayer.GetAllPollersForNode(nodeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards node id, OID and get type; the response dictionary reaches the caller only when
        /// the remote call returns.
        /// </summary>
        public Boolean SNMPQuery(int nodeId, string oid, string snmpGetType, out Dictionary<string, string> response)
        {
            try
            {
                return coreBusinessLayer.SNMPQuery(nodeId, oid, snmpGetType, out response);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Takes a Node object instead of an id; the out response behaves as in SNMPQuery.
        /// </summary>
        public Boolean NodeSNMPQuery(Node node, string oid, string snmpGetType,
                    out Dictionary<string, string> response)
        {
            try
            {
                return coreBusinessLayer.NodeSNMPQuery(node, oid, snmpGetType, out response);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the table OID and node id and returns the remote nested dictionary.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> GetColumns(string tableOID, int nodeId)
        {
            try
            {
                return coreBusinessLayer.GetColumns(tableOID, nodeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards twelve values in declaration order, from version and address through the v3
        /// auth and privacy settings to context and user name, and returns the remote boolean.
        /// </summary>
        public Boolean ValidateSNMP(
            ValteMex.Orion.Core.Common.Models.SNMPVersion snmpVersion
            , string ip
            , uint snmpPort
            , string community
            , string authKey
            , bool authKeyIsPwd
            , SNMPv3AuthType authType
            , SNMPv3PrivacyType privacyType
            , string privacyPassword
            , bool privKeyIsPwd
            , string context
            , string username)
        {
            try
            {
                return coreBusinessLayer.ValidateSNMP(snmpVersion, ip, snmpPort, community,
                     authKey, authKeyIsPwd, authType, privacyType, privacyPassword, privKeyIsPwd,
                     context, username);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        
        /// <summary>
        /// Same twelve values plus an out message, spelled as it stands; the message is delivered
        /// only on a normal return.
        /// </summary>
        public Boolean ValidateSNMPWithErrorMessage(
            ValteMex.Orion.Core.Common.Models.SNMPVersion snmpVersion
            , string ip
            , uint snmpPort
            , string community
            , string authKey
            , bool authKeyIsPwd
            , SNMPv3AuthType authType
            , SNMPv3PrivacyType privacyType
            , string privacyPassword
            , bool privKeyIsPwd
            , string context
            , string username
            , out string localizedErorMessage)
        {
            try
            {
                return coreBusinessLayer.ValidateSNMPWithErrorMessage(snmpVersion, ip, snmpPort, community,
                    authKey, authKeyIsPwd, authType, privacyType, privacyPassword, privKeyIsPwd,
                    context, username, out localizedErorMessage);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same argument list as ValidateSNMP, forwarded to the remote ValidateReadWriteSNMP.
        /// </summary>
        public Boolean ValidateReadWriteSNMP(ValteMex.Orion.Core.Common.Models.SNMPVersion snmpVersion
        , string ip
        , uint snmpPort
        , string community
        , string authKey
        , bool authKeyIsPwd
        , SNMPv3AuthType authType
        , SNMPv3PrivacyType privacyType
        , string privacyPassword
        , bool privKeyIsPwd
        , string context
        , string username)
        {
            try
            {
                return coreBusinessLayer.ValidateReadWriteSNMP(snmpVersion, ip, snmpPort, community,
                    authKey, authKeyIsPwd, authType, privacyType, privacyPassword, privKeyIsPwd,
                    context, username);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; returns the remote list of names.
        /// </summary>
        [Obsolete("Use GetSnmpV3CredentialsSet method")]
        public List<string> GetCredentialsSet()
        {
            try
            {
                return coreBusinessLayer.GetCredentialsSet();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote id-to-name dictionary.
        /// </summary>
        public IDictionary<int, string> GetSnmpV3CredentialsSet()
        {
            try
            {
                return coreBusinessLayer.GetSnmpV3CredentialsSet();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards the credentials object, whose parameter name is spelled
        /// as it stands.
        /// </summary>
        [Obsolete("Use InsertSnmpV3Credentials method")]
        public void InsertCredentials(SnmpCredentials crendentials)
        {
            try
            {
                coreBusinessLayer.InsertCredentials(crendentials);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote nullable id; a null comes from the remote call, not this layer.
        /// </summary>
        public Nullable<int> InsertSnmpV3Credentials(SnmpCredentialsV3 credentials)
        {
            try
            {
                return coreBusinessLayer.InsertSnmpV3Credentials(credentials);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards the name string.
        /// </summary>
        [Obsolete("Use DeleteSnmpV3Credentials method")]
        public void DeleteCredentials(string CredentialName)
        {
            try
            {
                coreBusinessLayer.DeleteCredentials(CredentialName);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the name string to the remote deletion.
        /// </summary>
        public void DeleteSnmpV3Credentials(String CredentialName)
        {
            try
            {
                coreBusinessLayer.DeleteSnmpV3Credentials(CredentialName);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Id-keyed form of DeleteSnmpV3Credentials.
        /// </summary>
        public void DeleteSnmpV3CredentialsByID(int CredentialID)
        {
            try
            {
                coreBusinessLayer.DeleteSnmpV3CredentialsByID(CredentialID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; returns the remote credentials for the name.
        /// </summary>
        [Obsolete("Use GetSnmpV3Credentials method")]
        public SnmpCredentials GetCredentials(string CredentialName)
        {
            try
            {
                return coreBusinessLayer.GetCredentials(CredentialName);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote credentials for the name.
        /// </summary>
        public SnmpCredentialsV3 GetSnmpV3Credentials(String CredentialName)
        {
            try
            {
                return coreBusinessLayer.GetSnmpV3Credentials(CredentialName);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Id-keyed form of GetSnmpV3Credentials.
        /// </summary>
        public SnmpCredentialsV3 GetSnmpV3CredentialsByID(int CredentialID)
        {
            try
            {
                return coreBusinessLayer.GetSnmpV3CredentialsByID(CredentialID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Warning-level Obsolete; forwards the credentials object.
        /// </summary>
        [Obsolete("Use UpdateSnmpV3Credentials method")]
        public void UpdateCredentials(SnmpCredentials credentials)
        {
            try
            {
                coreBusinessLayer.UpdateCredentials(credentials);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the credentials object; nothing is returned.
        /// </summary>
        public void UpdateSnmpV3Credentials(SnmpCredentialsV3 credentials)
        {
            try
            {
                coreBusinessLayer.UpdateSnmpV3Credentials(credentials);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote Views object.
        /// </summary>
        public Views GetSummaryDetailsViews()
        {
            try
            {
                return coreBusinessLayer.GetSummaryDetailsViews();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        #endregion ValteMex.Orion.NetObjects.Pollers

        #region ValteMex.Orion.NetObjects.Volumes
        /// <summary>
        /// Forwards the volume object to the remote deletion.
        /// </summary>
        public void DeleteVolume(Volume volume)
        {
            try
            {
                coreBusinessLayer.DeleteVolume(volume);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the id produced by the remote InsertVolume.
        /// </summary>
        public int InsertVolume(Volume volume)
        {
            // Because the catch always rethrows, control reaches the return only after a
            // successful call, so the value returned is the one the remote call assigned.
            int id = -1;
            try
            {
                id = coreBusinessLayer.InsertVolume(volume);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
            // Reached only when no exception was thrown.
            return id;
        }

        /// <summary>
        /// Forwards the volume object; nothing is returned.
        /// </summary>
        public void UpdateVolume(Volume volume)
        {
            try
            {
                coreBusinessLayer.UpdateVolume(volume);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote volume for the id.
        /// </summary>
        public Volume GetVolume(int volumeID)
        {
            try
            {
                return coreBusinessLayer.GetVolume(volumeID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Volume counterpart of BulkUpdateNodePollingInterval, with interval then engine id.
        /// </summary>
        public void BulkUpdateVolumePollingInterval(int pollInterval, int engineId)
        {
            try
            {
                coreBusinessLayer.BulkUpdateVolumePollingInterval(pollInterval, engineId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

	    /// <summary>
	    /// Volume counterpart of GetNodeCustomProperties.
	    /// </summary>
	    public Dictionary<string, object> GetVolumeCustomProperties(int volumeId, ICollection<string> properties)
        {
            try
            {
                return coreBusinessLayer.GetVolumeCustomProperties(volumeId, properties);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

	    /// <summary>
	    /// Forwards the id array and returns the remote Volumes.
	    /// </summary>
	    public Volumes GetVolumesByIds(int[] volumeIds)
        {
            try
            {
                return coreBusinessLayer.GetVolumesByIds(volumeIds);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        #endregion

        #region ValteMex.Orion.NetObjects.WebMenu

        /// <summary>
        /// Returns the remote collection.
        /// </summary>
        public ExternalWebsites GetExternalWebsites()
        {
            try
            {
                return coreBusinessLayer.GetExternalWebsites();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote site for the id.
        /// </summary>
        public ExternalWebsite GetExternalWebsite(Int32 id)
        {
            try
            {
                return coreBusinessLayer.GetExternalWebsite(id);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the site and returns the remote int.
        /// </summary>
        public Int32 CreateExternalWebsite(ExternalWebsite site)
        {
            try
            {
                return coreBusinessLayer.CreateExternalWebsite(site);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the site; nothing is returned.
        /// </summary>
        public void UpdateExternalWebsite(ExternalWebsite site)
        {
            try
            {
                coreBusinessLayer.UpdateExternalWebsite(site);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the id to the remote deletion.
        /// </summary>
        public void DeleteExternalWebsite(Int32 id)
        {
            try
            {
                coreBusinessLayer.DeleteExternalWebsite(id);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        #endregion

        #region ValteMex.Orion.NetObjects.Views
            
        /// <summary>
        /// Forwards the item and the menubar name.
        /// </summary>
        public void AddNewWebMenuItemToMenubar(WebMenuItem item, string menubarName)
        {
            try
            {
                coreBusinessLayer.AddNewWebMenuItemToMenubar(item, menubarName);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the link string.
        /// </summary>
        public void DeleteWebMenuItemByLink(string link)
        {
            try
            {
                coreBusinessLayer.DeleteWebMenuItemByLink( link);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards new name, description and menubar followed by the link that selects the item;
        /// all four are strings, so order at the call site matters.
        /// </summary>
        public void RenameWebMenuItemByLink(string newName, string newDescription, string newMenuBar, string link)
        {
            try
            {
                coreBusinessLayer.RenameWebMenuItemByLink(newName, newDescription, newMenuBar, link);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the link and returns the remote boolean.
        /// </summary>
        public bool MenuItemExists(string link)
        {
            try
            {
                return coreBusinessLayer.MenuItemExists(link);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards resource id and filter string verbatim and returns the remote string.
        /// </summary>
        public string GetSpecificResourceProperty(int resourceID, string queryFilterString)
        {
            try
            {
                return coreBusinessLayer.GetSpecificResourceProperty(resourceID, queryFilterString);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards view id and filter string verbatim and returns the remote resources.
        /// </summary>
        public WebResources GetSpecificResources(int viewID, string queryFilterString)
        {
            try
            {
                return coreBusinessLayer.GetSpecificResources(viewID, queryFilterString);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the resource id to the remote deletion.
        /// </summary>
        public void DeleteResource(int resourceId)
        {
            try
            {
                coreBusinessLayer.DeleteResource(resourceId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the resource id; compare DeleteResource, which calls a different remote member.
        /// </summary>
        public void DeleteResourceProperties(int resourceId)
        {
            try
            {
                coreBusinessLayer.DeleteResourceProperties(resourceId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards the resource and view id and returns the remote int.
        /// </summary>
        public int InsertNewResource(WebResource resource, int viewID)
        {
            try
            {
                return coreBusinessLayer.InsertNewResource(resource, viewID);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards resource id, property name and value.
        /// </summary>
        public void InsertNewResourceProperty(int resourceID, string propertyName, string propertyValue)
        {
            try
            {
                coreBusinessLayer.InsertNewResourceProperty(resourceID, propertyName, propertyValue);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Same three arguments as InsertNewResourceProperty, calling the remote update.
        /// </summary>
        public void UpdateResourceProperty(int resourceID, string propertyName, string propertyValue)
        {
            try
            {
                coreBusinessLayer.UpdateResourceProperty(resourceID, propertyName, propertyValue);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Forwards server name, address string and port; the port is not range-checked here.
        /// </summary>
        public void UpdateWebsiteInfo(string serverName, string ipAddress, int port)
        {
            try
            {
                coreBusinessLayer.UpdateWebsiteInfo(serverName, ipAddress, port);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote string.
        /// </summary>
        public String GetSiteAddress()
        {
            try
            {
                return coreBusinessLayer.GetSiteAddress();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote boolean.
        /// </summary>
        public Boolean IsHttpsUsed()
        {
            try
            {
                return coreBusinessLayer.IsHttpsUsed();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
        #endregion

        // Software Notifications
        public NotificationItemType GetNotificationItemTypeById(Guid typeId)
        {
            // Returns the remote type for the Guid.
            try
            {
                return coreBusinessLayer.GetNotificationItemTypeById(typeId);
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the remote list of types.
        /// </summary>
        public List<NotificationItemType> GetNotificationItemTypes()
        {
            try
            {
                return coreBusinessLayer.GetNotificationItemTypes();
            }
            catch (Exception exc)
            {
                exceptionDelegate(exc);
                throw;
            }
        }
    }
#pragma warning restore 618
}
