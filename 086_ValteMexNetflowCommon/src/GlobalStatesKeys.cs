/*
 * Names of global state flags for IP group and application changes.
 */
namespace ValteMex.Netflow.Common
{
    public static class GlobalStatesKeys
    {
        public const string IPGroupsModified = "IPGroupsModified";
        public const string NetFlowAppsChanged = "NetFlowAppsChanged";
    }
}
