using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.Technology;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface IPollersDAL
{
	/// <summary>
	/// Gets all pollers assignments
	/// </summary>
	/// <returns>Enumeration of assignments</returns>
	IEnumerable<PollerAssignment> GetAllAssignments();

	/// <summary>
	/// Gets the poller assignments which meet the criterion specified.
	/// By default only assignments to enabled nodes are returned.
	/// </summary>
	/// <param name="netObjectType">The type of net object.</param>
	/// <param name="netObjectID">The ID of a net object.</param>
	/// <param name="pollerTypes">The poller types to filter assigned pollers by.
	/// Multiple different poller types may be specifed causing assignments for all of those types to be returned, effectively being "OR" clause.
	/// Poller type pattern may be specified to select one curtain poller among all.
	/// Example usage: GetNetObjectPollers("N", "ICMP", "STATUS_ICMP", "SNMP", "NetPath(%")
	/// Select all ICMP and SNMP pollers and a NetPath poller of any type.
	/// </param>
	/// <returns>Enumeration of assignments</returns>
	IEnumerable<PollerAssignment> GetNetObjectPollers(string netObjectType, int netObjectID, params string[] pollerTypes);

	/// <summary>
	/// Gets the net object pollers.
	/// </summary>
	/// <param name="netObjectType">Type of the net object.</param>
	/// <param name="netObjectID">The net object ID.</param>
	/// <param name="enabledOnly">if set to <c>true</c> filter disabled net objects out.</param>
	/// <param name="pollerTypes">The poller types.
	/// Multiple different poller types may be specifed causing assignments for all of those types to be returned, effectively being "OR" clause.
	/// Poller type pattern may be specified to select one curtain poller among all.
	/// Example usage: GetNetObjectPollers("N", "ICMP", "STATUS_ICMP", "SNMP", "NetPath(%")
	/// Select all ICMP and SNMP pollers and a NetPath poller of any type.
	/// </param>
	IEnumerable<PollerAssignment> GetNetObjectPollers(string netObjectType, int netObjectID, bool enabledOnly, params string[] pollerTypes);

	/// <summary>
	/// Gets the node pollers. This method filters out disabled nodes.
	/// </summary>
	/// <param name="engineID">Filter pollers by engine that polls given nodes</param>
	/// <param name="pollerTypes">The poller types to filter assigned pollers by.
	/// Multiple different poller types may be specifed causing assignments for all of those types to be returned, effectively being "OR" clause.
	/// Poller type patterns may be specified to select one curtain type of poller among all.
	/// Example usage: GetNodePollers(1, "ICMP", "STATUS_ICMP", "SNMP", "NetPath(%")
	/// Select all ICMP and SNMP pollers and a NetPath poller of any type.
	/// </param>
	/// <returns>Enumeration of assignments</returns>
	IEnumerable<PollerAssignment> GetNodePollers(int engineID, params string[] pollerTypes);

	/// <summary>
	/// Gets the enabled node pollers. This method filters pollers by enabled nodes.
	/// </summary>
	/// <param name="engineID">Engine Id of a poller</param>
	/// <param name="pollerTypes">Allows to specify poller's type.</param>
	/// <returns>Returns enumeration of assignments</returns>
	IEnumerable<PollerAssignment> GetEnabledNodePollers(int engineID, params string[] pollerTypes);

	/// <summary>
	/// Gets the node polling descriptions sources.
	/// New tables with node pollers must be inserted to this selector. Because only then the Core supports this 
	/// new poller by <c>IPollersDAL</c>. All new table should be added as next SELECT statements.
	/// When this list is not complete the <c>IPollersDAL</c> over does not return correct poller.
	/// The data is currently used exclusively by poller's descriptions bundle.
	/// </summary>
	string[] NodePollingDescriptionsSources();

	/// <summary>
	/// Gets the assignment of volume pollers. Record is returned only for enabled volumes
	/// on enabled nodes.
	/// </summary>
	/// <param name="engineID">Volumes engine ID.</param>
	/// <param name="groupBy">Group reported GroupPollerAssignments by given options</param>
	/// <param name="pollerTypes">Allows to specify poller type.
	/// Multiple different poller types may be specifed causing assignments for all of those types to be returned, effectively being "OR" clause.
	/// Poller type pattern may be specified to select one curtain poller among all.
	/// Example usage: GetVolumePollers(1, "ICMP", "STATUS_ICMP", "SNMP", "NetPath(%")
	/// Select all ICMP and SNMP pollers and a NetPath poller of any type.
	/// </param>
	/// <returns>Enumeration of assignments</returns>
	IEnumerable<GroupPollerAssignment> GetVolumePollers(int engineID, IEnumerable<GroupByOptions> groupBy, params string[] pollerTypes);

	/// <summary>
	/// Gets the enabled volume pollers. Filtered so only records where volume and
	/// its node is enabled.
	/// </summary>
	/// <param name="engineID">Volumes engine ID.</param>
	/// <param name="groupBy">Group reported GroupPollerAssignments by given options</param>
	/// <param name="pollerTypes">Allows to specify poller's type.</param>
	/// <returns>Enumeration of assignments.</returns>
	IEnumerable<GroupPollerAssignment> GetEnabledVolumePollers(int engineID, IEnumerable<GroupByOptions> groupBy, params string[] pollerTypes);

	/// <summary>
	/// Gets the volume polling descriptions sources.
	/// New tables with node pollers must be inserted to this selector. Because only then the Core supports this 
	/// new poller by <c>IPollersDAL</c>. All new table should be added as next SELECT statements.
	/// When this list is not complete the <c>IPollersDAL</c> does not return correct poller.
	/// </summary>
	string[] VolumePollingDescriptionsSources();

	/// <summary>
	/// Insert and InsertUpdate both take an assignment. InsertUpdate presumably also covers rows
	/// that already exist.
	/// </summary>
	void Insert(PollerAssignment assignment);

	void InsertUpdate(PollerAssignment assignment);

	/// <summary>
	/// Update pollers Status for all net objects. This call updates pollerTypes Enabled flag for all netobjects,
	/// and returns list of netObjectIds that have NOT been changed by this call.
	/// </summary>
	/// <param name="pollerTypePatterns">Poller type patterns that will be updated.
	/// To update multiple pollers of different types use several records in the <param name="pollerTypePatterns">The poller type patterns.</param>
	/// Use % as convenience wildcard.
	/// Update single poller type example: UpdatePollersStatus(new[] { "ICMP" })
	/// Update single calculated pollers (single poller type that may have % suffix) example: UpdatePollersState(new[]{"NetPath(%"})
	/// Update multiple poller types example of updating all icmp and snmp pollers and any NetPath poller: UpdatePollersStatus(new[] { "ICMP", "SNMP", "NetPath(%" })
	/// </param>
	/// <param name="enable">Are pollers enable or not.</param>
	/// <param name="netObjectIDs">Result set will be filtered only for specified NetObjectIDs</param>
	/// <returns>Returns List of pollerassigments, that have NOT been changed.</returns>
	List<PollerAssignment> UpdatePollersStatus(string[] pollerTypePatterns, bool enable, int[] netObjectIDs = null);

	/// <summary>
	/// Returns list of pollers assigned to netObjects.
	/// </summary>
	/// <param name="pollerTypePatterns">Poller type patterns that will be retrieved.
	/// To get multiple pollers of different types use several records in the pollerTypePatterns
	/// Use % as convenience wildcard.
	/// Usage example:
	/// Getting all icmp and snmp pollers and any NetPath poller: GetPollersAssignments(new[] { "ICMP", "SNMP", "NetPath(%" })
	/// </param>
	/// <param name="netObjectIDs">Result set will be filtered only for specified NetObjectIDs</param>
	IEnumerable<PollerAssignment> GetPollersAssignments(string[] pollerTypePatterns, int[] netObjectIDs = null);

	/// <summary>
	/// Works like GetPollersAssignments, but groups the results per net object for one technology
	/// polling ID.
	/// </summary>
	IEnumerable<TechnologyPollingAssignment> GetPollersAssignmentsGroupedByNetObjectId(string technologyPollingID, string[] pollerTypePatterns, int[] netObjectIDs = null);

	/// <summary>
	/// Returns only those net objects that match every pattern in pollerTypePatterns.
	/// </summary>
	IEnumerable<TechnologyPollingAssignment> GetPollersAssignmentsGroupedByNetObjectIdMatchingAllPollerTypes(string technologyPollingID, string[] pollerTypePatterns, int[] netObjectIDs = null);

	void Delete(PollerAssignment assignment);

	void Delete(string netObjectType, int netObjectID);

	/// <summary>
	/// Each poller type is added for the given net object.
	/// </summary>
	void Insert(string netObjectType, int netObjectID, params string[] pollerTypes);

	void Delete(string netObjectType, int netObjectID, params string[] pollerTypes);

	/// <summary>
	/// Takes the same arguments as Insert and Delete for a single net object.
	/// </summary>
	void UpdateNetObjectPollers(string netObjectType, int netObjectID, params string[] pollerTypes);
}
