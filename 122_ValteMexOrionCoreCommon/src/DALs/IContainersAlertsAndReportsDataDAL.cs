namespace ValteMex.Orion.Core.Common.DALs;

public interface IContainersAlertsAndReportsDataDAL
{
	/// <summary>
	/// Gets the Container status root cause.
	/// </summary>
	/// <param name="groupID">The group ID.</param>
	/// <returns>If object root cause set return object name, Otherwise empty string.</returns>
	string GetGroupStatusRootCause(int groupID);
}
