using System.Data.SqlClient;

namespace ValteMex.Netflow.Common.IPGroupSynchronization
{
    /// <summary>
    /// Responsible for managing IPGroups and Applications flags.
    /// This flag should be updated when any subnet from IPAM is changed.
    /// This flag is used by NetFlow RecalcSegments job to determine what jobs should process now.
    /// </summary>
    public interface IIPGroupsAndAppsFlagsUpdater
    {
        /// <summary>
        /// Sets IPGroups as modified to the present moment. This method must be called within transaction
        /// and must not do a commit.
        /// </summary>
        void SetIpGroupAsModifiedNow(
            SqlConnection connection,
            SqlTransaction transaction);

        /// <summary>
        /// Sets Applications as modified to the present moment. This method must be called within transaction
        /// and must not do a commit.
        /// </summary>
        void SetApplicationsAsModifiedNow(
            SqlConnection connection,
            SqlTransaction transaction);

        /// <summary>
        /// Overload without connection or transaction, so the caller supplies no transaction of its
        /// own to commit.
        /// </summary>
        void SetIpGroupAsModifiedNow();

        /// <summary>
        /// Same as the overload above, for applications instead of IP groups.
        /// </summary>
        void SetApplicationsAsModifiedNow();
    }
}
