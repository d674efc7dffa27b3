using System;
using System.Collections.Generic;
using System.ServiceModel;

using System.Data;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Alerting;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using ValteMex.Orion.Core.Models.Actions;
using ValteMex.Orion.Core.Models.Actions.Contexts;
using ValteMex.Orion.Core.Common.Agent;
using ValteMex.Orion.Core.Common.Models.Alerts;
using ValteMex.Orion.Core.Models.Alerting;
using SnmpCredentialsV2 = ValteMex.Orion.Core.Models.Credentials.SnmpCredentialsV2;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    /// <summary>
    /// Action BL
    /// </summary>
    [ServiceContract(Name = "CoreBusinessLayerAction", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerAction
    {
        /// <summary>
        /// Executes an action object defined by action type and method
        /// </summary>
        /// <param name="actionTypeID">Action type ID</param>
        /// <param name="methodName">Method name in the action type</param>
        /// <param name="args">Method params</param>
        [OperationContract(Name = "InvokeActionMethod"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        string InvokeActionMethod(string actionTypeID, string methodName, string args);

        /// <summary>
        /// Executes an action from definition
        /// </summary>
        /// <param name="actionDefinition">Action definition</param>
        /// <param name="context">Context</param>
        [OperationContract(Name = "ExecuteAction"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        ActionResult ExecuteAction(ActionDefinition actionDefinition, ActionContextBase context);

        /// <summary>
        /// Simulates an action from definition
        /// </summary>
        /// <param name="actionDefinition">Action definition</param>
        /// <param name="context">Context</param>
        [OperationContract(Name = "SimulateAction"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        string SimulateAction(ActionDefinition actionDefinition, ActionContextBase context);
    }

    /// <summary>
    /// Agent BL
    /// </summary>
    [ServiceContract(Name = "CoreBusinessLayerAgent", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerAgent
    {
        /// <summary>
        /// Deploy agent to a remote host.
        /// </summary>
        /// <param name="settings">Deployment settings</param>
        /// <returns>Unique agent ID.</returns>
        [OperationContract(Name = "DeployAgent")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int DeployAgent(AgentDeploymentSettings settings);

        /// <summary>
        /// Deploy agent plugins to a remove host
        /// </summary>
        /// <param name="agentId">Agent ID</param>
        /// <param name="requiredPlugins">List of plugins to deploy.</param>
        [OperationContract(Name = "DeployAgentPlugins")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void DeployAgentPlugins(int agentId, IEnumerable<string> requiredPlugins);

        /// <summary>
        /// Get all required plugins for agent to act as a active network discovery
        /// device scanner.
        /// </summary>
        [OperationContract(Name = "GetRequiredAgentDiscoveryPlugins")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        string[] GetRequiredAgentDiscoveryPlugins();

        /// <summary>
        /// Deploy agent discovery plugins to a remove host
        /// </summary>
        /// <param name="agentId">Agent ID</param>
        [OperationContract(Name = "DeployAgentDiscoveryPlugins")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void DeployAgentDiscoveryPlugins(int agentId);


        /// <summary>
        /// Get agent information
        /// </summary>
        /// <param name="agentId">Agent ID</param>
        /// <returns>Agent information</returns>
        [OperationContract(Name = "GetAgentInfo")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        AgentInfo GetAgentInfo(int agentId);

        /// <summary>
        /// Check that current agent version is outdated and can be updated
        /// </summary>
        /// <param name="agentId">Agent ID</param>
        /// <returns>True if the agent can be updated</returns>
        [OperationContract(Name = "CanUpdateAgent")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool CanUpdateAgent(int agentId);

        /// <summary>
        /// Get agent information
        /// </summary>
        /// <param name="nodeId">NodeId to search the agent for.</param>
        /// <returns>Agent information</returns>
        [OperationContract(Name = "GetAgentInfoByNodeId")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        AgentInfo GetAgentInfoByNodeId(int nodeId);

        /// <summary>
        /// Get agent information
        /// </summary>
        /// <param name="ipAddress">Agent IP address</param>
        /// <param name="hostname">Agent hostname</param>
        /// <returns>Agent information</returns>
        [OperationContract(Name = "DetectAgent")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        AgentInfo DetectAgent(string ipAddress, string hostname);

        /// <summary>
        /// Get agent deployment information
        /// </summary>
        /// <param name="agentId">Agent ID</param>
        /// <returns>Agent deployment information</returns>
        [OperationContract(Name = "GetDeploymentInfo")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        AgentDeploymentInfo GetAgentDeploymentInfo(int agentId);

		/// <summary>
		/// Update agent's node Id.
		/// </summary>
		/// <param name="agentId">Agent Id</param>
		/// <param name="nodeId">NodeId</param>
		[OperationContract(Name = "UpdateAgentNodeId")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		void UpdateAgentNodeId(int agentId, int nodeId);

        /// <summary>
		/// Reset agent's node Id.
		/// </summary>
		/// <param name="nodeId">NodeId</param>
		[OperationContract(Name = "ResetAgentNodeId")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
        void ResetAgentNodeId(int nodeId);

        /// <summary>
        /// Performs SNMP credentials test using agent jobs for node on agent host.
        /// </summary>
        /// <param name="nodeId">ID of node for gathering of standard SNMP info.</param>
        /// <param name="snmpAgentPort">SNMP agent port.</param>
        /// <param name="credentials">SNMP credentials.</param>
        [OperationContract(Name = "TestSnmpCredentialsOnAgent")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        TestJobResult TestSnmpCredentialsOnAgent(int nodeId, uint snmpAgentPort, SnmpCredentialsV2 credentials);

    }

    /// <summary>
    /// Alert BL
    /// </summary>
    [ServiceContract(Name = "CoreBusinessLayerAlert", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerAlert
    {
        /// <summary>
        /// Get all available alerts 
        /// KeyValuePair contains value: alert name, value: alert GUID
        /// </summary>
        [OperationContract(Name = "GetAlertList"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		List<KeyValuePair<string, string>> GetAlertList();

        /// <summary>
        /// Get all available alerts
        /// KeyValuePair contains value: alert name, value: alert GUID
        /// </summary>
        /// <param name="includeBasic">If true - include basic alerts into list</param>
        [OperationContract(Name = "GetAlertNames"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed. Use GetAlertList() method instead.")]
        List<KeyValuePair<string, string>> GetAlertNames(bool includeBasic);

        /// <summary>
        ///  Gets the sortable alert table.
        /// </summary>
        /// <param name="netObject">The net object.</param>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="alertID">The alert GUID.</param>
        /// <param name="orderByClause">The order by clause.</param>
        /// <param name="maxRecords">The max records.</param>
        /// <param name="showAcknowledged">if set to <c>true</c> show alert acknowledged</param>
        /// <param name="limitationIDs">List of limitation ids.</param>
        /// <param name="includeBasic">If true - include basic alerts</param>
        /// <returns>The alert table.</returns>
        [OperationContract(Name = "GetSortableAlertTable"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		[Obsolete("Method does not return V2 alerts.")]
        DataTable GetSortableAlertTable(string netObject, string deviceType, string alertID, string orderByClause, int maxRecords, bool showAcknowledged,
	        List<int> limitationIDs, bool includeBasic);

        /// <summary>
        /// Get active alerts
        /// </summary>
        /// <param name="date">Start date</param>
        /// <param name="lastAlertHistoryId">Last alert IDHistory</param>
        /// <param name="limitationIDs">List Limitation IDs</param>
        /// <param name="showAcknowledged">if set to <c>true</c> show alert acknowledged</param>
        /// <returns>Active alerts</returns>
		[OperationContract(Name = "GetAlertTableByDate"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
	    List<ActiveAlertDetailed> GetAlertTableByDate(DateTime date, int? lastAlertHistoryId, List<int> limitationIDs, bool showAcknowledged);

        /// <summary>
        ///  Gets the max Alert History ID.
        /// </summary>
        /// <returns>The max alert history ID.</returns>
        [OperationContract(Name = "GetLastHistoryId"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int GetLastAlertHistoryId();

        /// <summary>
        /// Gets the pageable alerts.
        /// </summary>
        /// <param name="limitationIDs">The limitation ids.</param>
        /// <param name="period">The period.</param>
        /// <param name="fromRow">From row.</param>
        /// <param name="toRow">To row.</param>
        /// <param name="type">The type.</param>
        /// <param name="alertId">The alert id.</param>
        /// <param name="showAcknAlerts">if true show acknowledged alerts</param>
        /// <returns>The alert table.</returns>
        [OperationContract(Name = "GetPageableAlerts"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		[Obsolete("Method does not return V2 alerts.")]
		DataTable GetPageableAlerts(List<int> limitationIDs, string period, int fromRow, int toRow, string type, string alertId, bool showAcknAlerts);

        /// <summary>
        /// Gets all net object types that can have alerts.
        /// </summary>
        /// <returns>The list of net object types.</returns>
        [OperationContract(Name = "GetAlertNetObjectTypes"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<NetObjectType> GetAlertNetObjectTypes();

        /// <summary>
        ///  Gets the alert table.
        /// </summary>
        /// <param name="netObject">The net object.</param>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="alertID">The alert GUID.</param>
        /// <param name="maxRecords">The max records.</param>
        /// <param name="showAcknowledged">if set to <c>true</c> show alert acknowledged</param>
        /// <param name="limitationIDs">List of limitation ids.</param>
        /// <returns>The alert table.</returns>
        [OperationContract(Name = "GetAlertTable"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		[Obsolete("Method does not return V2 alerts.")]
		DataTable GetAlertTable(string netObject, string deviceType, string alertID, int maxRecords, bool showAcknowledged,
	        List<int> limitationIDs);


        /// <summary>
        ///  Gets the alert table.
        /// </summary>
        /// <param name="netObject">The net object.</param>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="alertID">The alert GUID.</param>
        /// <param name="maxRecords">The max records.</param>
        /// <param name="showAcknowledged">if set to <c>true</c> show alert acknowledged</param>
        /// <param name="limitationIDs">List of limitation ids.</param>
        /// <param name="includeBasic">If true - include basic alerts</param>
        /// <returns>The alert table.</returns>
        [OperationContract(Name = "GetAlerts"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Method does not return V2 alerts.")]
        DataTable GetAlerts(string netObject, string deviceType, string alertID, int maxRecords, bool showAcknowledged,
            List<int> limitationIDs, bool includeBasic);

        /// <summary>
        ///  Gets the alert.
        /// </summary>
        /// <param name="alertDefID">The alert GUID.</param>
        /// <returns>The alert.</returns>
		/// <remarks>This and the other related methods are for the deprecated
		/// alert engine.</remarks>
		[OperationContract(Name = "GetAdvancedAlert"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        DataTable GetAdvancedAlert(Guid alertDefID);

        /// <summary>
        /// Gets the pagebles the advanced alerts.
        /// </summary>
        /// <param name="sortColumn">The sort column.</param>
        /// <param name="sortDirection">The sort direction.</param>
        /// <param name="startRowNumber">The start row number.</param>
        /// <param name="pageSize">Size of the page.</param>
		/// <remarks>This and the other related methods are for the deprecated
		/// alert engine.</remarks>
		[OperationContract(Name = "GetPagebleAdvancedAlerts"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        DataTable GetPagebleAdvancedAlerts(string sortColumn, string sortDirection, int startRowNumber, int pageSize);

        [OperationContract(Name = "GetPageableActiveAlerts"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
	    ActiveAlertPage GetPageableActiveAlerts(PageableActiveAlertRequest pageableRequest, ActiveAlertsRequest activeAlertsRequest = null);

        [OperationContract(Name = "GetPageableActiveAlertObjects"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
	    ActiveAlertObjectPage GetPageableActiveAlertObjects(PageableActiveAlertObjectRequest request);

        [OperationContract(Name = "GetActiveAlert"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
	    ActiveAlert GetActiveAlert(ActiveAlertUniqueidentifier activeAlertUniqIdentifier, IEnumerable<int> limitationIDs);

        [OperationContract(Name = "GetActiveAlertHistory"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		AlertHistoryPage GetActiveAlertHistory(int alertObjectId, PageableActiveAlertRequest request);

        /// <summary>
        ///  Acknowledges alerts action.
        /// </summary>
        /// <param name="alertKeys">The alert keys.</param>
        /// <param name="accountID">The account ID.</param>
        [OperationContract(Name = "AcknowledgeAlertsAction"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        void AcknowledgeAlertsAction(List<string> alertKeys, string accountID);

        /// <summary>
        ///  Acknowledges the alerts from alert manager.
        /// </summary>
        /// <param name="alertKeys">The alert keys.</param>
        /// <param name="accountID">The account ID.</param>
        [OperationContract(Name = "AcknowledgeAlertsFromAlertManager"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        void AcknowledgeAlertsFromAlertManager(List<string> alertKeys, string accountID);

        /// <summary>
        ///  Unacknowledges the alerts from alert manager.
        /// </summary>
        /// <param name="alertKeys">The alert keys.</param>
        /// <param name="accountID">The account ID.</param>
        [OperationContract(Name = "UnacknowledgeAlertsFromAlertManager"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        void UnacknowledgeAlertsFromAlertManager(List<string> alertKeys, string accountID);

        [OperationContract(Name = "UnacknowledgeAlertsFromWebsite"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
	    bool UnacknowledgeAlerts(int[] alertObjectIds, string accountID);

        /// <summary>
        ///  Acknowledges the alerts.
        /// </summary>
        /// <param name="alertKeys">The alert keys.</param>
        /// <param name="accountID">The account ID.</param>
        /// <param name="viaEmail">if set to <c>true</c> [via email].</param>
        [OperationContract(Name = "AcknowledgeAlerts"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        void AcknowledgeAlerts(List<string> alertKeys, string accountID, bool viaEmail);

        /// <summary>
        /// Gets alert object id from alert key
        /// </summary>
        /// <param name="alertkey">Alert key</param>
        /// <returns>Alert Object ID</returns>
        [OperationContract(Name = "GetAlertObjectId"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int GetAlertObjectId(string alertkey);

        /// <summary>
        ///  Clears the triggered alert.
        /// </summary>
        /// <param name="alertKeys">The alert keys.</param>
        [OperationContract(Name = "ClearTriggeredAlert"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        void ClearTriggeredAlerts(List<string> alertKeys);

        [OperationContract(Name = "ClearTriggeredAlertV2"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		void ClearTriggeredAlertsV2(IEnumerable<int> alertKeys, string accountId);

        /// <summary>
        /// Enable or disable advanced alert
        /// </summary>
        /// <param name="alertDefID">Alert ID</param>
        /// <param name="enable">new enable value</param>
        [OperationContract(Name = "EnableAdvancedAlert"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        int EnableAdvancedAlert(Guid alertDefID, bool enable);

        /// <summary>
        /// Enable or disable group of advance alerts
        /// </summary>
        /// <param name="alertDefIDs">IDs of alerts to change</param>
        /// <param name="enable">new enable value</param>
        /// <param name="enableAll">If true - apply change to all advanced alerts</param>
        /// <returns>Number of changed alerts</returns>
        [OperationContract(Name = "EnableAdvancedAlerts"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        int EnableAdvancedAlerts(List<string> alertDefIDs, bool enable, bool enableAll);

        /// <summary>
        ///  Removes the group of advanced alerts.
        /// </summary>
        /// <param name="alertDefIDs">The alert GUIDs.</param>
        /// <param name="deleteAll">if set to <c>true</c> all advanced alerts will be deleted.</param>
        /// <returns>Number of deleted alerts.</returns>
        [OperationContract(Name = "RemoveAdvancedAlerts"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        int RemoveAdvancedAlerts(List<string> alertDefIDs, bool deleteAll);

        /// <summary>
        ///  Removes the advanced alert.
        /// </summary>
        /// <param name="alertDefID">The alert GUID.</param>
        /// <returns>An affected rows count.</returns>
        [OperationContract(Name = "RemoveAdvancedAlert"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        int RemoveAdvancedAlert(Guid alertDefID);

        [OperationContract(Name = "AdvAlertsCount"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        int AdvAlertsCount();

        /// <summary>
        /// Create or update alert and its conditions
        /// </summary>
        /// <param name="alertDefID">Alert ID. If alert already exists alert will be updated otherwise new one would be created.</param>
        [OperationContract(Name = "UpdateAlertDef"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        int UpdateAlertDef(Guid alertDefID, string alertName, string alertDescr, bool enabled,
	        int evInterval, string dow, DateTime startTime, DateTime endTime, bool ignoreTimeout);

        [OperationContract(Name = "UpdateAdvancedAlertNote"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        int UpdateAdvancedAlertNote(string alerfDefID, string activeObject, string objectType, string notes);

        /// <summary>
        /// Append acknowledge info for all active alerts that met the conditions.
        /// </summary>
        /// <param name="alerfDefId">Alert ID. Used when searching active alerts what should be updated</param>
        /// <param name="activeObject">Node ID. Used when searching active alerts what should be updated</param>
        /// <param name="objectType">Entity type. E.g. Orion.Nodes. Used when searching active alerts what should be updated</param>
        /// <param name="notes">Acknowledge info to append</param>
        /// <returns>Number of updated rows.</returns>
        [OperationContract(Name = "AppendNoteToAlert"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int AppendNoteToAlert(string alerfDefId, string activeObject, string objectType, string notes);

        [OperationContract(Name = "AcknowledgeAlertsWithNodes"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        void AcknowledgeAlertsWithNotes(List<string> alertKeys, string accountID, string notes);

        [OperationContract(Name = "AcknowledgeAlert"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        AlertAcknowledgeResult AcknowledgeAlert(string alertId, string netObjectId, string objectType, string accountId, string notes, string method);

        [OperationContract(Name = "AcknowledgeAlertsWithMethod"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
	    int AcknowledgeAlertsWithMethod(List<string> alertKeys, string accountId, string notes, string method);

        [OperationContract(Name = "AcknowledgeAlertsV2"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		int AcknowledgeAlertsV2(IEnumerable<int> alertActiveIds, string accountId, string notes, DateTime acknowledgeDateTime);

        [OperationContract(Name = "AcknowledgeAlertsWithMethodV2"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int AcknowledgeAlertsWithMethodV2(IEnumerable<int> alertActiveIds, string accountId, string notes, DateTime acknowledgeDateTime,
	        string method);

		[OperationContract(Name = "GetAlertNotificationSettings"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        AlertNotificationSettings GetAlertNotificationSettings(string alertDefID, string netObjectType, string alertName);

        [OperationContract(Name = "SetAlertNotificationSettings"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
		void SetAlertNotificationSettings(string alertDefID, AlertNotificationSettings settings);

        [OperationContract(Name = "GetBasicAlertNotificationSettings"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        AlertNotificationSettings GetBasicAlertNotificationSettings(int alertID, string netObjectType, int propertyID, string alertName);

        [OperationContract(Name = "SetBasicAlertNotificationSettings"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
		void SetBasicAlertNotificationSettings(int alertID, AlertNotificationSettings settings);

        [OperationContract(Name = "GetAllAlertsInObjectScope"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IEnumerable<AlertScopeItem> GetAllAlertsInObjectScope(string entityType, string[] objectIds);

		[OperationContract(Name = "GetAllAlertsInObjectScopeWithParams"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IEnumerable<AlertScopeItem> GetAllAlertsInObjectScopeWithParams(string entityType, string[] objectIds, bool loadActions, bool loadSchedules);

		[OperationContract(Name = "GetAllAlertsInObjectScopeIncludingRelatedWithParams"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IEnumerable<AlertScopeItem> GetAllAlertsInObjectScopeIncludingRelatedWithParams(string entityType, string[] objectIds, bool loadActions, bool loadSchedules);

        [OperationContract(Name = "GetObjectsInAlertScope"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IEnumerable<AlertScopeItem> GetObjectsInAlertScope(int[] alertIds);

        [OperationContract(Name = "AlertScopeItemDetails"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        AlertScopeItemDetails GetAlertScopeDetails(int alertId);
#region Alerts Temporary replacement

        /// <summary>
        /// Get alert note.
        /// </summary>
        /// <param name="alertObjectId">alert object ID.</param>
        /// <returns>Alert note string.</returns>
        [OperationContract(Name = "GetAlertNote"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		string GetAlertNote(int alertObjectId);

        [OperationContract(Name = "SetAlertNote"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		bool SetAlertNote(int alertObjectId, string accountId, string note, DateTime modificationDateTime);

        [OperationContract(Name = "AppendAlertNote"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool AppendAlertNote(int alertObjectId, string accountId, string note, DateTime modificationDateTime);
#endregion

        /// <summary>
        /// Imports alert from exported xml file
        /// </summary>
        /// <param name="fileContent">XML file content</param>
        /// <param name="user">User name of importing executor, used for audit record</param>
        /// <param name="generateNewGuid">boolean flag indication whether entities have to be regenerated before saving</param>
        /// <param name="importIfExists">if true - import even if object with same name already exists</param>
        [OperationContract(Name = "ImportAlert"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		AlertImportResult ImportAlert(string fileContent, string user, bool generateNewGuid, bool importIfExists, bool importSmtpServer);

		/// <param name="stripSensitiveInformation">If true, tokenize and encrypt any sensitive information in alert definition</param>
		/// <param name="protectionPassword">Plain text password for encryption of sensitive information</param>
		[OperationContract(Name = "ImportAlertConfiguration"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		AlertImportResult ImportAlertConfiguration(string fileContent, String user, bool generateNewGuid, bool importIfExists, bool importSmtpServer,
			bool stripSensitiveInformation, string protectionPassword);

        /// <summary>
        /// Exports alert to xml string
        /// </summary>
        /// <param name="alertId">ID of alert to export</param>
        /// <returns>Exported file content as string</returns>
        [OperationContract(Name = "ExportAlert"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		string ExportAlert(int alertId);

		[OperationContract(Name = "ExportAlertConfiguration"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		string ExportAlertConfiguration(int alertId, bool stripSensitiveData, string protectionPassword);

		[OperationContract(Name = "RevertMigratedAlert"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Old alerting will be removed")]
        bool RevertMigratedAlert(Guid alertRefId, bool enableInOldAlerting);
    }

    /// <summary>
    /// AlertMigration BL
    /// </summary>
    [ServiceContract(Name = "CoreBusinessLayerAlertMigration", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Core.Common.Proxy.Audit.Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerAlertMigration
    {
        [OperationContract(Name = "MigrateAdvancedAlertFromDB"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        AlertMigrationResult MigrateAdvancedAlertFromDB(string definitionIdGuid);

        [OperationContract(Name = "MigrateAllAdvancedAlertsFromDB"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        AlertMigrationResult[] MigrateAllAdvancedAlertsFromDB();

        [OperationContract(Name = "MigrateAdvancedAlertFromXML"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        AlertMigrationResult[] MigrateAdvancedAlertFromXML(string xmlOldAlertDefinition);

        [OperationContract(Name = "GetCannedAlertImportResults"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        CannedAlertImportResult[] GetCannedAlertImportResults(string importId);

        [OperationContract(Name = "MigrateBasicAlertFromDB"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        AlertMigrationResult MigrateBasicAlertFromDB(int alertId);

        [OperationContract(Name = "MigrateAllBasicAlertsFromDB"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        AlertMigrationResult[] MigrateAllBasicAlertsFromDB();
    }

    /// <summary>
    /// Audit BL
    /// </summary>
    [ServiceContract(Name = "CoreBusinessLayerAudit", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerAudit
    {
		/// <summary>
        /// Gets the auditing types.
        /// </summary>
        /// <returns>The list of auditing types.</returns>
        [OperationContract(Name = "GetAuditingActionTypes"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<AuditActionTypeInfo> GetAuditingActionTypes();

        [OperationContract(Name = "GetAuditingTable"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		DataTable GetAuditingTable(int maxRecords, int netObjectId, string netObjectType, int nodeId, string actionTypeIds, DateTime startTime,
	        DateTime endTime);

        [OperationContract(Name = "GetAuditingTypesTable"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        DataTable GetAuditingTypesTable();
    }
}
