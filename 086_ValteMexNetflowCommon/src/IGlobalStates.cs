/*
 * Contract for persisted global flags and IDs, plus generic access by key name with a read default
 * and an optional SQL transaction for writes.
 */
using System.Data.SqlClient;

namespace ValteMex.Netflow.Common
{
    public interface IGlobalStates
    {
        string LastResetUnknownTrafficNotificationsId { get; set; }
        string LastResetIPGroupSegmentMappingId { get; set; }
        bool IPGroupsModified { get; set; }
        bool IPGroupsRecalculating { get; set; }
        bool IPGroupsPivotNeedsRecalculation { get; set; }
        bool NetFlowAppsChanged { get; set; }
        T GetData<T>(string keyName, T defaultValue);
        void SetData<T>(string keyName, T value);
        void SetData<T>(string keyName, T data, SqlTransaction transaction);
    }
}
