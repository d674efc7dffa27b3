using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using ValteMex.Orion.Core.Models;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using SNMPVersion = ValteMex.Orion.Core.Models.Credentials.SNMPVersion;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
	/// <summary>
	/// Interface for CoreBusinessLayerDiscovery Service
	/// </summary>
	[Audit]
	[I18N]
    [Hubble]
	[ServiceContract(Namespace = "http://schemas.vendor.example/2008/Core", Name = "CoreBusinessLayerDiscovery")]
	public interface ICoreBusinessLayerDiscovery
	{
		/// <summary>
		/// Gets the discovery configuration using the specified id of a discovery profile.
		/// </summary>
		/// <param name="profileID">id of the discovery profile</param>
		[OperationContract(Name = "GetDiscoveryConfigurationByProfile")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		DiscoveryConfiguration GetDiscoveryConfigurationByProfile(int profileID);

		/// <summary>
		/// Check if connetion with Job Scheduler service can be made.
		/// </summary>
		/// <param name="errorMessage">If cannot make connection, returns message.</param>
		[OperationContract(Name = "TryConnectionWithJobScheduler")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		bool TryConnectionWithJobScheduler(out string errorMessage);
		
		/// <summary>
		/// Deletes the discovery results by discovery profile identifier.
		/// </summary>
		/// <param name="profileID">The profile identifier.</param>
		[OperationContract(Name = "DeleteDicoveryResultsByProfile")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		void DeleteDiscoveryResultsByProfile(int profileID);
     
        /// <summary>
        /// Deletes the discovery profile.
        /// </summary>
        /// <param name="profileID">The profile identifier.</param>
        [OperationContract(Name = "DeleteDiscoveryProfile")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Use DeleteOrionDiscoveryProfile.", true)]
        void DeleteDiscoveryProfile(int profileID);

		/// <summary>
		/// Gets discovery results.
		/// </summary>
		/// <param name="status">The discovery node status</param>
		/// <param name="filterType">Type of the filter.</param>
		/// <param name="filterValue">The filter valule.</param>
		/// <param name="selectOnlyTopXout">if set to <c>true</c> [select only top x out].</param>
		/// <param name="thereIsMoreNodes">At the end of the process this parameter will indicate if there are more results than the value loaded in this request.</param>
		/// <returns>list of discovery results</returns>
		[OperationContract(Name = "GetDiscoveryResultsList")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		List<DiscoveryResult> GetDiscoveryResultsList(DiscoveryNodeStatus status, DiscoveryResultsFilterType filterType, object filterValue, bool selectOnlyTopXout, out bool thereIsMoreNodes,
			bool loadInterfacesAndVolumes);

        /// <summary>
        /// Get discovery results for specified profile.
        /// </summary>
        /// <returns>discovery results</returns>
        [OperationContract(Name = "GetDiscoveryResult")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        DiscoveryResultBase GetDiscoveryResult(int profileId);

		/// <summary>
        /// Loads the interfaces and volumes for the specified DiscoveryNode.
		/// </summary>
		/// <param name="discoveryNode">The DiscoveryNode that was loaded from the Database.</param>
		/// <returns>The DiscoveryNode that was loaded from the Database + the Volumes and Interfaces.</returns>
		[OperationContract(Name = "GetVolumesAndInterfacesForDiscoveryNode")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		DiscoveryNode GetVolumesAndInterfacesForDiscoveryNode(DiscoveryNode discoveryNode);

		/// <summary>
		/// Gets the count of discovery results with the specified status.
		/// </summary>
		/// <param name="status">The discovery node status</param>
		/// <returns>The count of results.</returns>
		[OperationContract(Name = "GetCountOfDiscoveryResults")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		int GetCountOfDiscoveryResults(DiscoveryNodeStatus status);

		/// <summary>
		/// Gets the list of dates that contains at least one discovery result with the specified status.
		/// </summary>
		/// <param name="status">The discovery node status</param>
		/// <returns>The list of dates.</returns>
		[OperationContract(Name = "GetDiscoveryResultListOfDates")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		List<DateTime> GetDiscoveryResultListOfDates(DiscoveryNodeStatus status);

		/// <summary>
		/// Gets the list of profiles ids that are referenced on the discovery results with the specified status.
		/// </summary>
		/// <param name="status">The discovery node status</param>
		/// <returns>The list of profiles ids.</returns>
		[OperationContract(Name = "GetDiscoveryResultListOfProfiles")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		List<int> GetDiscoveryResultListOfProfiles(DiscoveryNodeStatus status);

		/// <summary>
		/// Gets the list of machine types that were found on the discovery results with the specified status.
		/// </summary>
		/// <param name="status">The discovery node status</param>
		/// <returns>The list of machine types.</returns>
		[OperationContract(Name = "GetDiscoveryResultListOfMachineTypes")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		List<string> GetDiscoveryResultListOfMachineTypes(DiscoveryNodeStatus status);

		/// <summary>
		/// Get the discovery ignored nodes.
		/// </summary>
		/// <returns>The list of ignored nodes.</returns>
		[OperationContract(Name = "GetDiscoveryIgnoredNodes")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		List<DiscoveryIgnoredNode> GetDiscoveryIgnoredNodes();

		/// <summary>
		/// Insert into the list of ignored nodes.
		/// </summary>
		/// <param name="discoveryNode">discoveryNode used to insert.</param>
		[OperationContract(Name = "AddDiscoveryIgnoredNode")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		string AddDiscoveryIgnoredNode(DiscoveryNode discoveryNode);

        /// <summary>
        /// Insert into the list of ignored nodes.
        /// </summary>
        /// <param name="discoveredNode">discoveryNode used to insert.</param>
        [OperationContract(Name = "AddDiscoveryIgnoredNodeNewDiscovery")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool AddDiscoveryIgnoredNodeNewDiscovery(DiscoveredNode discoveredNode);

        /// <summary>
        /// Insert into the list of ignored nodes.
        /// </summary>
        /// <param name="discoveredNode">discoveryNode used to insert.</param>
        [OperationContract(Name = "AddDiscoveryIgnoredNodesNewDiscovery")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool AddDiscoveryIgnoredNodesNewDiscovery(IEnumerable<DiscoveredNode> discoveredNode);

		/// <summary>
		/// Delete provided discovery ignored nodes.
		/// </summary>
		/// <param name="ignoredNode">discoveryIgnoredNode used to delete.</param>
		[OperationContract(Name = "DeleteDiscoveryIgnoredNodes")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		void DeleteDiscoveryIgnoredNodes(IEnumerable<DiscoveryIgnoredNode> ignoredNode);

        /// <summary>
        /// Delete provided discovery ignored node.
        /// </summary>
        /// <param name="ignoredNode">discoveryIgnoredNode used to delete.</param>
        [OperationContract(Name = "DeleteDiscoveryIgnoredNode")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void DeleteDiscoveryIgnoredNode(DiscoveryIgnoredNode ignoredNode);

        /// <summary>
		/// Removes the specified Node from the list of ignored nodes.
		/// </summary>
		/// <param name="discoveryNode">The DiscoveryNode used to delete.</param>
		[OperationContract(Name = "RemoveDiscoveryNodeFromIgnored")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		void RemoveDiscoveryNodeFromIgnored(DiscoveryNode discoveryNode);

		/// <summary>
		/// Adds the specified interface to the list of ignored interfaces.
		/// </summary>
		/// <param name="discoveryNode">The discovery node.</param>
		/// <param name="discoveryInterface">The discovery interface.</param>
		/// <returns>True as success.</returns>
		[OperationContract(Name = "AddDiscoveryIgnoredInterface")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		bool AddDiscoveryIgnoredInterface(DiscoveryNode discoveryNode, DiscoveryInterface discoveryInterface);

		/// <summary>
		/// Adds the specified volume to the list of ignored volumes.
		/// </summary>
		/// <param name="discoveryNode">The discovery node.</param>
		/// <param name="discoveryVolume">The discovery volume.</param>
		/// <returns>True as success.</returns>
		[OperationContract(Name = "AddDiscoveryIgnoredVolume")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		bool AddDiscoveryIgnoredVolume(DiscoveryNode discoveryNode, DiscoveryVolume discoveryVolume);

		/// <summary>
		/// Deletes the specified ignored interface from the list of ignored interfaces.
		/// </summary>
		/// <param name="discoveryIgnoredInterface">The discovery ignored interface.</param>
		/// <returns>True as success.</returns>
		[OperationContract(Name = "DeleteDiscoveryIgnoredInterface")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		bool DeleteDiscoveryIgnoredInterface(DiscoveryIgnoredInterface discoveryIgnoredInterface);

		/// <summary>
		/// Deletes the specified ignored volume from the list of ignored volumes.
		/// </summary>
		/// <param name="discoveryIgnoredVolume">The discovery ignored volume.</param>
		/// <returns>True as success.</returns>
		[OperationContract(Name = "DeleteDiscoveryIgnoredVolume")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		bool DeleteDiscoveryIgnoredVolume(DiscoveryIgnoredVolume discoveryIgnoredVolume);

		/// <summary>
		/// Cancels the discovery of the specified profile.
		/// </summary>
		/// <param name="profileID">The profile identifier.</param>
		[OperationContract(Name = "CancelDiscovery")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		void CancelDiscovery(int profileID);


	    /// <summary>
	    /// Create a temporary/"one time" discovery profile, schedule it for immediate execution and return its GUID
	    /// </summary>
        [Obsolete("Use CreateOneTimeDiscoveryJobWithCache. This proxies to CreateOneTimeDiscoveryJobWithCache(.., DiscoveryCacheConfiguration.EnableCaching)")]
        [OperationContract(Name = "CreateOneTimeDiscoveryJob")]
	    [NetDataContractFormat]
	    [FaultContract(typeof(CoreFaultContract))]
        Guid CreateOneTimeDiscoveryJob(int? nodeId, uint? snmpPort, SNMPVersion? preferredSnmpVersion, IPAddress ip, int engineId, List<Credential> credentials);

	    /// <summary>
	    /// Create a temporary/"one time" discovery profile, schedule it for immediate execution and return its GUID
	    /// </summary>
	    [OperationContract(Name = "CreateOneTimeDiscoveryJobWithCache")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Guid CreateOneTimeDiscoveryJobWithCache(int? nodeId, uint? snmpPort, SNMPVersion? preferredSnmpVersion, IPAddress ip, int engineId, List<Credential> credentials, DiscoveryCacheConfiguration cacheConfiguration);

        /// <summary>
        /// Create a temporary/"one time" discovery job, schedule it for immediate execution and return its GUID
        /// </summary>
	    [OperationContract(Name = "CreateOneTimeDiscoveryJobForConfigWithCache")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Guid CreateOneTimeDiscoveryJobWithCache(OneTimeDiscoveryJobConfiguration jobConfiguration, DiscoveryCacheConfiguration cacheConfiguration);

	    /// <summary>
		/// Validates the profiles timeout.
		/// </summary>
		[OperationContract(Name = "ValidateProfilesTimeout")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		void ValidateProfilesTimeout();

		/// <summary>
		/// Finds the router subnets.
		/// </summary>
		/// <param name="router">The router.</param>
		/// <param name="credentials">The credentials.</param>
		/// <param name="engine">The engine.</param>
		/// <param name="errorMessage">The error message.</param>
		[OperationContract]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		List<Subnet> FindRouterSubnets(string router, List<SnmpEntry> credentials, int engine, out string errorMessage);

		/// <summary>
		/// Gets license count.
		/// </summary>
        [OperationContract(Name = "GetLicenseCount")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		int GetLicenseCount();

		/// <summary>
		/// Checks if the bulk list of IPs is valid.
		/// </summary>
		/// <param name="bulkList">The IEnumerable of strings (each containing list of IPs).</param>
		/// <returns>Error message if bulk list is not valid.</returns>
        [OperationContract(Name = "ValidateBulkList")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		string ValidateBulkList(IEnumerable<string> bulkList);

		/// <summary>
		/// Gets all credentials.
		/// </summary>
		[OperationContract(Name = "GetAllCredentials")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		List<SnmpEntry> GetAllCredentials();

		/// <summary>
		/// Gets the polling intervals settings.
		/// </summary>
		[OperationContract(Name = "GetSettingsPollingIntervals")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		Intervals GetSettingsPollingIntervals();

		/// <summary>
		/// Updates the selected discovery jobs.
		/// </summary>
		/// <param name="profileIdsFilter">List of profile IDs (filter).</param>
		[OperationContract]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		void UpdateSelectedDiscoveryJobs(List<int> profileIdsFilter);

		/// <summary>
		/// Requests that the discovery node statuses be updated to determine if the discovered object is already managed, unmanaged or discovered.
		/// </summary>
		[OperationContract(Name = "RequestUpdateAsync")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		void RequestScheduledDiscoveryNetObjectStatusUpdateAsync();

		/// <summary>
		/// Imports the discovery results for the specified profile.
		/// </summary>
		[OperationContract(Name = "ImportDiscoveryResultForProfile")]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		void ImportDiscoveryResultForProfile(int profileID, bool deleteProfileAfterImport);

	    /// <summary>
	    /// Get list of import group mappings.
	    /// </summary>
	    [OperationContract]
	    [NetDataContractFormat]
	    [FaultContract(typeof(CoreFaultContract))]
	    List<DiscoveryItemGroupDefinition> GetDiscoveryScheduledImportGroupDefinitions();


		[OperationContract]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		Guid ImportDiscoveryResultsForConfiguration(DiscoveryImportConfiguration importCfg);

		/// <summary>
		/// Tries to access Active Directory via LDAP using specified user's credentials.
		/// </summary>
		/// <param name="access">Active Directory AccessWin object set with domain server, username and password.</param>
		/// <returns>Flag indicating access success and error message if access is not successful.</returns>
		[OperationContract]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		ValidationResult ValidateActiveDirectoryAccess(ActiveDirectoryAccess access);

		/// <summary>
		/// Gets list of Active Directory's organizational units with available user credentials.
		/// </summary>
		/// <param name="access">Active Directory AccessWin object set with domain server, username and password.</param>
		[OperationContract]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		List<OrganizationalUnit> GetActiveDirectoryOrganizationUnits(ActiveDirectoryAccess access);

		[OperationContract]
		[NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
		List<OrganizationalUnitCountOfComputers> GetCountOfComputers(ActiveDirectoryAccess access);

        /// <summary>
        /// Cleans up one time job results
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void CleanOneTimeJobResults();


        /// <summary>
        /// Gets shared WMI credentials of the specified owner.
        /// </summary>
        /// <returns>List of WmiCredentials</returns>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<UsernamePasswordCredential> GetSharedWmiCredentials(string owner);

        /// <summary>
        /// Gets shared SNMPv2 credentials of the specified owner.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<SnmpCredentialsV2> GetSharedSnmpV2Credentials(string owner);

        /// <summary>
        /// Gets shared SNMPv3 credentials of the specified owner.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<SnmpCredentialsV3> GetSharedSnmpV3Credentials(string owner);

        /// <summary>
        /// Start discovery specified by profileID.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        CreateDiscoveryJobResult CreateOrionDiscoveryJob(int profileID, bool executeImmediately);

        /// <summary>
        /// Get progress of discovery specified by profileID.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        OrionDiscoveryJobProgressInfo GetOrionDiscoveryJobProgress(int profileID);

        /// <summary>
        /// Get progress of discovery import specified by importID.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        DiscoveryImportProgressInfo GetOrionDiscoveryImportProgress(Guid importID);

        /// <summary>
        /// Import selected discovery results.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        StartImportStatus ImportOrionDiscoveryResults(Guid importId, DiscoveryResultBase result);

        /// <summary>
        /// Create discovery profile from configuration including plugin configuration strings.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int CreateOrionDiscoveryProfileFromConfigurationStrings(DiscoveryConfiguration configurationWithoutPluginInformation, List<string> discoveryPluginConfigurationBaseItems);

        /// <summary>
        /// Create discovery profile from configuration.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int CreateOrionDiscoveryProfile(DiscoveryConfiguration configuration);


        /// <summary>
        /// Update passed discovery profile.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void UpdateOrionDiscoveryProfile(DiscoveryConfiguration configuration);


        /// <summary>
        /// Delete discovery profile specified by profileId.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void DeleteOrionDiscoveryProfile(int profileID);

        /// <summary>
        /// Delete hidden profile specified by profileName.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void DeleteHiddenOrionDiscoveryProfilesByName(string profileName);

        /// <summary>
        /// Get discovery profile configuration.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        DiscoveryConfiguration GetOrionDiscoveryConfigurationByProfile(int profileID);

        /// <summary>
        /// Cancel discovery specified by profileID.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void CancelOrionDiscovery(int profileID);

		/// <summary>
		/// Check if connetion with Job Scheduler service can be made.
		/// </summary>
		/// <param name="errorMessage">If cannot make connection, returns message.</param>
		/// <returns>True if connection with Job Scheduler was successfull.</returns>
		[OperationContract]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		bool TryConnectionWithJobSchedulerV2(out string errorMessage);
        
        
        /// <summary>
        /// Return currently loaded result.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        DiscoveredObjectTreeWcfWrapper GetOneTimeJobResult(Guid jobId);


        /// <summary>
        /// Try to get progress for job
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        OrionDiscoveryJobProgressInfo GetOneTimeJobProgress(Guid jobId);


        /// <summary>
        /// Import discovered tree to db.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Dictionary<string, int> ImportOneTimeJobResult(DiscoveredObjectTreeWcfWrapper treeOfSelection, int nodeId);

        /// <summary>
        /// Import discovered results automatically
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Dictionary<string, int> AutoImportOneTimeJobResult(Guid jobId, int nodeId);


        /// <summary>
        /// Import discovered tree to db.
        /// </summary>
        [OperationContract(Name = "ImportOneTimeJobResultForSelectedPlugins")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Dictionary<string,int> ImportOneTimeJobResult(DiscoveredObjectTreeWcfWrapper treeOfSelection, int nodeId, IReadOnlyCollection<string> tags);

        /// <summary>
        /// Count managed elements for each type.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Dictionary<string, int> GetElementsManagedCount();

        /// <summary>
        /// Filter items that should be ignored.
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        DiscoveryResultBase FilterIgnoredItems(DiscoveryResultBase discoveryResult);
		
		/// <summary>
        /// Gets the profile IDs that use credentials with the provided credential IDs.
        /// </summary>
        [OperationContract(Name = "GetProfileIDsUsingCredentials")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<int> GetProfileIDsUsingCredentials(List<int> credentialIdList);

        /// <summary>
        /// Convert scheduled discovery results
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<DiscoveryResult> ConvertScheduledDiscoveryResults(List<DiscoveryResult> scheduledResults);

        /// <summary>
        /// Count already managed elements for each type
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Dictionary<string, int> GetAlreadyManagedElementCount(List<DiscoveryResultBase> discoveryResults);

        /// <summary>
        /// Get Ipaddress for passed hostname
        /// </summary>
        [OperationContract]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IPAddress GetHostAddress(string hostName, AddressFamily preferredAddressFamily);
	}
}
