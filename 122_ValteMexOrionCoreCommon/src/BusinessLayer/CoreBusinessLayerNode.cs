/*
 * Declares eleven WCF service contracts through which clients call business-layer operations on
 * nodes, node settings, notification items and their types, features, messages, servers, pollers,
 * report schedules and SMTP servers, plus a connectivity check. Every contract uses the same XML
 * namespace and carries the same Audit, Hubble and I18N attributes. Every operation sets an
 * explicit wire Name, declares CoreFaultContract as its typed fault and is marked
 * NetDataContractFormat. The interfaces hold no state, and the only call sequence the signatures
 * show is the list-resources pair, where a Begin call returns a Guid and the status call takes a
 * Guid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
	/// <summary>
	/// The Name and Namespace here, not the C# interface name, identify the contract on the wire,
	/// so renaming the interface leaves clients working but changing either string breaks clients
	/// generated against the old contract.
	/// </summary>
	[ServiceContract(Namespace = "http://schemas.example/2008/Core", Name = "CoreBusinessLayerNode")]	
	[Audit]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayerNode
	{
		/// <summary>
		/// The OperationContract Name is the name clients see. The FaultContract lets the service
		/// return a FaultException&lt;CoreFaultContract&gt; that a WCF client can catch with its
		/// typed detail instead of as an untyped communication fault.
		/// </summary>
		[OperationContract(Name = "IsNodeWireless")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		bool IsNodeWireless(int nodeId);

		[OperationContract(Name = "IsNodeEnergyWise")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		bool IsNodeEnergyWise(int nodeId);

		[OperationContract(Name = "DeleteNode")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void DeleteNode(int nodeId);

		[OperationContract(Name = "GetAvailability")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		float GetAvailability(int nodeID, DateTime startDate, DateTime endDate);

		[OperationContract(Name = "GetNodeFields")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		List<string> GetNodeFields();

		[OperationContract(Name = "GetCustomPropertyFields")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		List<string> GetCustomPropertyFields(bool includeMemo);

		[OperationContract(Name  = "GetVendors")]
		[FaultContract(typeof (CoreFaultContract))]
		[NetDataContractFormat]
		Dictionary<string,string> GetVendors();

        /// <summary>
        /// Obsolete with false only raises a compiler warning, so existing callers still build. The
        /// distinct Name lets this operation sit beside InsertNode in the same contract.
        /// </summary>
        [Obsolete("This is a temporary solution. Don't use this method in modules", false)]
        [OperationContract(Name = "InsertNodeWithFaultContract")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        Node InsertNodeWithFaultContract(Node node);

        [OperationContract(Name = "InsertNode")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		Node InsertNode(Node node);

        /// <summary>
        /// WCF rejects two operations with the same name in one contract, so this C# overload of
        /// InsertNodeWithFaultContract is exposed as InsertNodeWithFaultContract2. The
        /// three-argument overload that follows uses suffix 3 for the same reason.
        /// </summary>
        [Obsolete("This is a temporary solution. Don't use this method in modules", false)]
        [OperationContract(Name = "InsertNodeWithFaultContract2")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        Node InsertNodeWithFaultContract(Node node, bool allowDuplicates);

        [Obsolete("This is a temporary solution. Don't use this method in modules", false)]
        [OperationContract(Name = "InsertNodeWithFaultContract3")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        Node InsertNodeWithFaultContract(Node node, bool allowDuplicates, bool reportIndication);

        /// <summary>
        /// The same overload rule applies here: InsertNode(Node, bool) is exposed as InsertNode2. A
        /// client generated from metadata therefore sees two separate operations rather than one
        /// overloaded method.
        /// </summary>
        [OperationContract(Name = "InsertNode2")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		Node InsertNode(Node node, bool allowDuplicates);

		[OperationContract(Name = "InsertNodeAndGenericPollers")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		Node InsertNodeAndGenericPollers(Node node);

		[OperationContract(Name = "AddPollersForNode")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void AddPollersForNode(int nodeId, string[] newPollers);

		/// <summary>
		/// This operation and RemoveBasicPollersForNode take the same node id and NodeSubType
		/// argument pair. The parameter name nodeSubtType only matters to callers using named
		/// arguments.
		/// </summary>
		[OperationContract(Name = "AddBasicPollersForNode")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void AddBasicPollersForNode(int nodeId, NodeSubType nodeSubtType);

		[OperationContract(Name = "RemoveBasicPollersForNode")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void RemoveBasicPollersForNode(int nodeId, NodeSubType nodeSubType);

		[OperationContract(Name = "UpdateNode")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void UpdateNode(Node node);

		[OperationContract(Name = "GetNode")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		Node GetNode(int nodeId);

		/// <summary>
		/// This operation takes two booleans beyond the node id that GetNode takes, and both return
		/// a single Node.
		/// </summary>
		[OperationContract(Name = "GetNodeWithOptions")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		Node GetNodeWithOptions(int nodeId, bool getInterfaces, bool getVolumes);

		[OperationContract(Name = "GetAllNodes")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
        Nodes GetAllNodes();

        [OperationContract(Name = "GetSortedNodeIDs")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        List<int> GetSortedNodeIDs();

        /// <summary>
        /// This call returns the Resources directly. The two Begin operations below return a Guid
        /// instead.
        /// </summary>
        [OperationContract(Name = "ListResources")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
        Resources ListResources(Node node);

		/// <summary>
		/// The returned Guid has the same type as the listResourcesOperationId argument of
		/// GetListResourcesStatus. A caller keeps this value to pass to the status call, which
		/// returns a ListResourcesStatus.
		/// </summary>
		[OperationContract(Name = "BeginListResources")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
        Guid BeginListResources(Node node);

		/// <summary>
		/// This operation differs from BeginListResources only by the includeInterfaces flag. It
		/// still returns a Guid that can be passed to GetListResourcesStatus.
		/// </summary>
		[OperationContract(Name = "BeginCoreListResources")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
        Guid BeginCoreListResources(Node node, bool includeInterfaces);

        [OperationContract(Name = "GetListResourcesStatus")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
        ListResourcesStatus GetListResourcesStatus(Guid listResourcesOperationId);

		/// <summary>
		/// This is one of three variants returning counts keyed by string value. This one adds a
		/// string-to-object filter map, the next takes only property and accountId, and the third
		/// adds a CultureInfo.
		/// </summary>
		[OperationContract(Name = "GetValuesAndCountsForNodePropertyFiltered")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		Dictionary<string, int> GetValuesAndCountsForNodePropertyFiltered(string property, string accountId, Dictionary<string, object> filters);

		[OperationContract(Name = "GetValuesAndCountsForNodeProperty")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		Dictionary<string, int> GetValuesAndCountsForNodeProperty(string property, string accountId);
		
		[OperationContract(Name = "GetCultureSpecificValuesAndCountsForNodeProperty")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		Dictionary<string, int> GetCultureSpecificValuesAndCountsForNodeProperty(string property, string accountId, CultureInfo culture);

		/// <summary>
		/// The filter map has the same Dictionary&lt;string, object&gt; shape as the filters
		/// argument above. The two flags match the booleans of GetNodeWithOptions.
		/// </summary>
		[OperationContract(Name = "GetNodesFiltered")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		Nodes GetNodesFiltered(Dictionary<string, object> filterValues, bool includeInterfaces, bool includeVolumes);

		/// <summary>
		/// Node ids travel as an int array here, while GetNodesCpuIndexCounts takes them as a
		/// List&lt;string&gt;, so callers of that operation convert ids to strings.
		/// </summary>
		[OperationContract(Name = "GetNodesByIds")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		Nodes GetNodesByIds(int[] nodeIds);

		[OperationContract(Name = "GetVendorIconFileNames")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		Dictionary<string, string> GetVendorIconFileNames();

		[OperationContract(Name = "GetNodeDistinctValuesForField")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		List<string> GetNodeDistinctValuesForField(string fieldName);

		[OperationContract(Name = "GetNodeHardwareType")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
        NodeHardwareType GetNodeHardwareType(int nodeId);

		[OperationContract(Name = "BulkUpdateNodePollingInterval")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void BulkUpdateNodePollingInterval(int pollInterval, int engineId);

		/// <summary>
		/// Values come back as object, so callers cast each entry to the type they expect. The keys
		/// are strings, matching the requested property names' type.
		/// </summary>
		[OperationContract(Name = "GetNodeCustomProperties")]
		[FaultContract(typeof (CoreFaultContract))]
		[NetDataContractFormat]
		Dictionary<string, object> GetNodeCustomProperties(int nodeId, ICollection<string> properties);
        

        /// <summary>
        /// Obsolete with true makes any C# call to this method a compile error. OperationContract
        /// still keeps the operation in the contract, so it stays visible in metadata.
        /// </summary>
        [ObsoleteAttribute("Removed due to SQL injection attack risk, implement a new method with security in mind.", true)]
		[OperationContract(Name = "GetPagebleNodes")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		DataTable GetPagebleNodes(string property, string type, string val, string column, string direction, int number, int size, string searchText);

        /// <summary>
        /// This uses the same compile-error flag as GetPagebleNodes, so no C# caller can build
        /// against it.
        /// </summary>
        [ObsoleteAttribute("Removed due to SQL injection attack risk, implement a new method with security in mind.", true)]
		[OperationContract(Name = "GetNodesCount")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		int GetNodesCount(string property, string type, string val, string searchText);


		/// <summary>
		/// A DataTable return fixes no column schema in the contract, so callers depend on whatever
		/// columns the implementation fills.
		/// </summary>
		[OperationContract(Name = "GetGroupsByNodeProperty")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		DataTable GetGroupsByNodeProperty(string property, string propertyType);
		             
        [OperationContract(Name = "ReflowAllNodeChildStatus")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        void ReflowAllNodeChildStatus();

		[OperationContract(Name = "ResolveNodeNameByIP")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		string ResolveNodeNameByIP(string ipAddress);

        /// <summary>
        /// The pageNumber and pageSize arguments page the returned rows. The contract states no
        /// base for pageNumber, so callers must match the implementation.
        /// </summary>
        [OperationContract(Name = "GetNodeCPUsByPercentLoad")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        DataTable GetNodeCPUsByPercentLoad(int nodeId, int pageNumber, int pageSize);

        /// <summary>
        /// Node ids arrive here as strings, unlike the int ids used by the other node operations.
        /// </summary>
        [OperationContract(Name = "GetNodesCpuIndexCounts")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        DataTable GetNodesCpuIndexCounts(List<string> nodeIds);
    }

	/// <summary>
	/// This is a separate contract with its own Name, so it can be exposed on a WCF endpoint apart
	/// from ICoreBusinessLayerNode.
	/// </summary>
	[ServiceContract(Namespace = "http://schemas.example/2008/Core", Name = "CoreBusinessLayerNodeSettings")]	
	[Audit]
	[Hubble]
	[I18N]
    public interface ICoreBusinessLayerNodeSettings
	{
    	[OperationContract(Name = "UpdateSpecificSettingForAllNodes")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void UpdateSpecificSettingForAllNodes(string settingName, string settingValue, string whereClause);
	}

    /// <summary>
    /// Notification items are addressed by Guid, both per item (notificationId, itemId) and per
    /// type (typeId).
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.example/2008/Core", Name = "CoreBusinessLayerNotificationItem")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerNotificationItem
    {
        /// <summary>
        /// This returns the count for one type Guid, while the next operation returns a count for
        /// each type Guid in a dictionary.
        /// </summary>
        [OperationContract(Name = "GetAvailableNotificationItemsCountByType")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        int GetAvailableNotificationItemsCountByType(Guid typeId);

        [OperationContract(Name = "GetAvailableNotificationItemsCounts")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        Dictionary<Guid, int> GetAvailableNotificationItemsCounts();

        /// <summary>
        /// This operation and IgnoreNotificationItems are the single and bulk forms of the same
        /// action. The includeIgnored flag of GetNotificationItemsByType decides whether such items
        /// come back.
        /// </summary>
        [OperationContract(Name = "IgnoreNotificationItem")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        void IgnoreNotificationItem(Guid notificationId);

        [OperationContract(Name = "IgnoreNotificationItems")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        void IgnoreNotificationItems(List<Guid> notificationIds);

        /// <summary>
        /// The three acknowledge operations narrow from one item, to one type, to all items. Each
        /// takes the acting account id and a createdBefore cut-off DateTime.
        /// </summary>
        [OperationContract(Name = "AcknowledgeNotificationItem")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        void AcknowledgeNotificationItem(Guid notificationId, string byAccountId, DateTime createdBefore);

        [OperationContract(Name = "AcknowledgeNotificationItemsByType")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        void AcknowledgeNotificationItemsByType(Guid typeId, string byAccountId, DateTime createdBefore);

        [OperationContract(Name = "AcknowledgeAllNotificationItems")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        void AcknowledgeAllNotificationItems(string byAccountId, DateTime createdBefore);

        [OperationContract(Name = "GetLatestNotificationItemsWithCount")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        List<HeaderNotificationItem> GetLatestNotificationItemsWithCount();

        [OperationContract(Name = "GetNotificationItemsByType")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        List<NotificationItem> GetNotificationItemsByType(Guid typeId, bool includeIgnored);

        [OperationContract(Name = "InsertNotificationItem")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        void InsertNotificationItem(NotificationItem item);

        [OperationContract(Name = "UpdateNotificationItem")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        void UpdateNotificationItem(NotificationItem item);

        /// <summary>
        /// This returns a bool, unlike InsertNotificationItem and UpdateNotificationItem, which
        /// return nothing.
        /// </summary>
        [OperationContract(Name = "DeleteNotificationItemById")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        bool DeleteNotificationItemById(Guid itemId);

        [OperationContract(Name = "GetNotificationItemById")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        NotificationItem GetNotificationItemById(Guid itemId);
    }

    /// <summary>
    /// The typeId taken here has the same Guid type as the typeId used by the NotificationItem
    /// count and by-type operations.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.example/2008/Core", Name = "CoreBusinessLayerNotificationItemType")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerNotificationItemType
    {
        [OperationContract(Name = "GetNotificationItemTypeById")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        NotificationItemType GetNotificationItemTypeById(Guid typeId);

        [OperationContract(Name = "GetNotificationItemTypes")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        List<NotificationItemType> GetNotificationItemTypes();
    }

    /// <summary>
    /// This exposes two update operations: one with no arguments, and one that takes a provider
    /// string.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.example/2008/Core", Name = "CoreBusinessLayerOrionFeature")]
	[Audit]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayerOrionFeature
	{
		[OperationContract(Name = "UpdateOrionFeatures")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void UpdateOrionFeatures();

        [OperationContract(Name = "UpdateOrionFeaturesForProvider")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        void UpdateOrionFeaturesForProvider(string provider);
    }

	/// <summary>
	/// The OrionMessagesFilter object carries the query criteria. The result is an untyped
	/// DataTable whose columns the contract does not fix.
	/// </summary>
	[ServiceContract(Namespace = "http://schemas.example/2008/Core", Name = "CoreBusinessLayerOrionMessage")]	
	[Audit]
	[Hubble]
	[I18N]
    public interface ICoreBusinessLayerOrionMessage
	{
		[OperationContract(Name = "GetOrionMessagesTable")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		DataTable GetOrionMessagesTable(OrionMessagesFilter filter);
	}
	
	/// <summary>
	/// The engineId is an int, the same type BulkUpdateNodePollingInterval takes for its engine
	/// argument.
	/// </summary>
	[ServiceContract(Namespace = "http://schemas.example/2008/Core", Name = "CoreBusinessLayerOrionServer")]	
	[Audit]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayerOrionServer
	{
		[OperationContract(Name = "DeleteOrionServerByEngineId")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void DeleteOrionServerByEngineId(int engineId);
	}
	
	/// <summary>
	/// CheckBLConnection is request-reply and returns void, so a call that completes without an
	/// exception means the service was reached and replied. A fault or communication exception
	/// means it was not.
	/// </summary>
	[ServiceContract(Namespace = "http://schemas.example/2008/Core", Name = "CoreBusinessLayerPing")]
	[Audit]
	[Hubble]
	[I18N]
    public interface ICoreBusinessLayerPing
	{
		[OperationContract(Name = "CheckBLConnection")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void CheckBLConnection();
	}

	[ServiceContract(Namespace = "http://schemas.example/2008/Core", Name = "CoreBusinessLayerPoller")]
	[Audit]
	[Hubble]
	[I18N]
    public interface ICoreBusinessLayerPoller
	{
		/// <summary>
		/// InsertPoller returns an int, and GetPoller and DeletePoller take an int pollerID.
		/// </summary>
		[OperationContract(Name = "InsertPoller")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		int InsertPoller(PollerAssignment poller);

		[OperationContract(Name = "DeletePoller")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void DeletePoller(int pollerID);

		[OperationContract(Name = "GetPoller")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		PollerAssignment GetPoller(int pollerID);

		/// <summary>
		/// This operation and GetAllPollersForNode share the same signature and return type. Only
		/// the implementation distinguishes their results.
		/// </summary>
		[OperationContract(Name = "GetPollersForNode")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		PollerAssignments GetPollersForNode(int nodeId);

		[OperationContract(Name = "GetAllPollersForNode")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		PollerAssignments GetAllPollersForNode(int nodeId);
    }

	/// <summary>
	/// Schedules and reports are both addressed by int ids, singly or as List&lt;int&gt;.
	/// </summary>
	[ServiceContract(Namespace = "http://schemas.example/2008/Core", Name = "CoreBusinessLayerReportScheduler")]	
	[Audit]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayerReportScheduler
	{
		[OperationContract(Name = "GetSchedulesWithReport")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		List<ReportJobConfiguration> GetSchedulesWithReport(int id);

		[OperationContract(Name = "GetReportJob")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		ReportJobConfiguration GetReportJob(int id);
			
		/// <summary>
		/// allowedReportIds is an int array here and in DublicateReportJob, while the assignment
		/// operations below take List&lt;int&gt;.
		/// </summary>
		[OperationContract(Name="UpdateReportJob")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void UpdateReportJob(ReportJobConfiguration configuration, int[] allowedReportIds);
		
		/// <summary>
		/// The C# method DeleteReportJobs is exposed as DeleteReportJob and takes a List&lt;int&gt;
		/// despite the parameter name jobId. Clients generated from metadata see the wire name.
		/// </summary>
		[OperationContract(Name="DeleteReportJob")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void DeleteReportJobs(List<int> jobId);

		/// <summary>
		/// The wire name keeps the same spelling as the C# method, so generated clients call
		/// DublicateReportJob. It returns an int.
		/// </summary>
		[OperationContract(Name="DublicateReportJob")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		int DublicateReportJob(int jobId, string jobName, int[] allowedReportIds);

		[OperationContract(Name="AddReportJob")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		int AddReportJob(ReportJobConfiguration configuration);

		[OperationContract(Name="ChangeReportJobStatus")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void ChangeReportJobStatus(int jobId, bool enable);

		/// <summary>
		/// This assigns a list of schedules to a list of reports. AssignJobsToReport does the same
		/// for one report, and UnAssignReportsFromJob works in the opposite direction.
		/// </summary>
		[OperationContract(Name="AssignJobsToReports")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void AssignJobsToReports(List<int> reportIds, List<int> schedulesIds);

		[OperationContract(Name="AssignJobsToReport")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void AssignJobsToReport(int reportId, List<int> schedulesIds);

		[OperationContract(Name="UnAssignReportsFromJob")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void UnAssignReportsFromJob(int jobId, List<int> reportIds);

		/// <summary>
		/// The result maps each int key to a bool. The key type matches the int schedule ids passed
		/// in.
		/// </summary>
		[OperationContract(Name = "RunNow")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		Dictionary<int, bool> RunNow(List<int> schedulesIds);
	}

	/// <summary>
	/// SMTP servers are addressed by an int id or by an address string. One server can be marked as
	/// default.
	/// </summary>
	[ServiceContract(Namespace = "http://schemas.example/2008/Core", Name = "CoreBusinessLayerSmtpServer")]	
	[Audit]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayerSmtpServer
	{
		[OperationContract(Name = "GetAvailableSmtpServers")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		List<SmtpServer> GetAvailableSmtpServers();

		[OperationContract(Name = "DefaultSmtpServerExists")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		bool DefaultSmtpServerExists();

		/// <summary>
		/// This returns an int, the same type that GetSmtpServer, DeleteSmtpServer and
		/// SetSmtpServerAsDefault take as id.
		/// </summary>
		[OperationContract(Name = "InsertSmtpServer")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		int InsertSmtpServer(SmtpServer server);

		[OperationContract(Name = "GetSmtpServer")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		SmtpServer GetSmtpServer(int id);

		[OperationContract(Name = "GetSmtpServerByAddress")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		SmtpServer GetSmtpServerByAddress(string address);

		[OperationContract(Name = "GetDefaultSmtpServer")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		SmtpServer GetDefaultSmtpServer();

		/// <summary>
		/// UpdateSmtpServer and DeleteSmtpServer return a bool, while SetSmtpServerAsDefault
		/// returns nothing. For that call, failure can surface only as a CoreFaultContract fault or
		/// another exception.
		/// </summary>
		[OperationContract(Name = "UpdateSmtpServer")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		bool UpdateSmtpServer(SmtpServer server);

		[OperationContract(Name = "DeleteSmtpServer")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		bool DeleteSmtpServer(int id);

		[OperationContract(Name = "SetSmtpServerAsDefault")]
		[FaultContract(typeof(CoreFaultContract))]
		[NetDataContractFormat]
		void SetSmtpServerAsDefault(int id);
	}

}
