/*
 * Event type codes for NetFlow events, mostly between 300 and 347, plus Critical at 1002. Every
 * number is explicit, so a member keeps its code regardless of declaration order. The sequence has
 * gaps at 318–319, 321–322 and 324–339, and casting an unlisted code gives an unnamed value.
 */
namespace ValteMex.Netflow.Common
{
    public enum NetFlowEventType
    {
        NetFlowReceiverServiceStarted = 300,
        NetFlowReceiverServiceStopped = 301,
        UnknownNetFlowSource = 302,
        UnmonitoredNetFlowInterfaceAdded = 303,
        /// <summary>
        /// This member has the same name as the enum itself and holds code 304.
        /// </summary>
        NetFlowEventType = 304,
        Obsolete305 = 305,
        UnknownNetFlowInterface = 306,
        UnmonitoredNetFlowInterface = 307,
        InvalidTemplate = 308,
        NoTemplateReceived = 309,
        Obsolete310 = 310,
        UnsupportedFlow = 311,
        Obsolete312 = 312,
        IcmpNetFlowNode = 313,
        NotPrimaryNpmNodeIpAddress = 314,
        UnknownTrafficNotificationsReset = 315,
        NetFlowConnectionRestored = 316,
        Obsolete317 = 317,
        NetFlowLicensing = 320,
        Informational = 323,
        NetFlowServiceTimeDiffWarn = 340,
        NetFlowServiceTimeDiffErr = 341,
        NetFlowCritical = 342,
        AARCapableNodeNotSendingAARData = 343,
        UnmonitoredFlowSourceAdded = 344,
        UnmonitoredFlowSource = 345,
        Obsolete346 = 346,
        IpamSynchronizationDeletedApplications = 347,
        Critical = 1002,
    }
}
