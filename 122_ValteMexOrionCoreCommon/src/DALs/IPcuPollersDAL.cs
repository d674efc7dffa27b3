using ValteMex.Orion.Core.Common.Models;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

/// <summary>
/// Defines a base interface for PCU pollers DAL
/// </summary>
public interface IPcuPollersDAL
{
	/// <summary>
	/// Gets all PCU assignments filtered by engineId. PCU Grants base rights to poll a PCU
	/// </summary>
	/// <param name="engineID">Id of a poller for given assignments. Method filters PCUs by engine Id where they are polled from.</param>
	/// <param name="groupBy">Specifies filter to group assignments.</param>
	/// <param name="pollerTypes">Poller types to filter PCUs by. Although currently only used with &lt;c&gt;NetObjPollingDescription&lt;/c&gt; enum</param>
	/// <returns>Lit of <see cref="T:ValteMex.Orion.Core.Common.Models.GroupPollerAssignment" /> with unique netobject pollers</returns>
	IEnumerable<GroupPollerAssignment> GetPcuPollers(int engineID, IEnumerable<GroupByOptions> groupBy, params string[] pollerTypes);

	/// <summary>
	/// Gets enabled PCU pollers. The results are filtered only for enabled nodes.
	/// </summary>
	/// <param name="engineID">Id of a poller for given assignments. Method filters PCUs by engine Id where they are polled from.</param>
	/// <param name="groupBy">Specifies filter to group assignments.</param>
	/// <param name="pollerTypes">Poller types to filter PCUs by. Although currently only used with &lt;c&gt;NetObjPollingDescription&lt;/c&gt; enum</param>
	/// <returns>Lit of <see cref="T:ValteMex.Orion.Core.Common.Models.GroupPollerAssignment" /> with unique netobject pollers</returns>
	IEnumerable<GroupPollerAssignment> GetEnabledPcuPollers(int engineID, IEnumerable<GroupByOptions> groupBy, params string[] pollerTypes);

	/// <summary>
	/// Gets the PCU polling descriptions sources.
	/// New tables with PCU poller must be inserted to this selector. Because only then the Core supports this
	/// new poller by <c>IPcuPollersDAL</c>. All new table should be added as next SELECT statements.
	/// When this list is not complete the <c>IPcuPollersDAL</c> does not return correct poller.
	/// </summary>
	string[] PcuPollingDescriptionsSources();
}
