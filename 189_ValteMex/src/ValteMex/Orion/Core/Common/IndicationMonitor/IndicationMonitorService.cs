using ValteMex.Orion.Core.Common.InformationService;
using System;
using System.Threading;

namespace ValteMex.Orion.Core.Common.IndicationMonitor
{
    public interface IIndicationMonitorService
    {
        /// <summary>
        /// Attach and Detach take the control side of a monitor, while GetEndpoint takes the
        /// monitor itself; IIndicationMonitorControl.GetMonitor links the two.
        /// </summary>
        void Attach(IIndicationMonitorControl monitor);
        void Detach(IIndicationMonitorControl monitor);
        /// <summary>
        /// The tuple items are unnamed, so callers depend on their order.
        /// </summary>
        Tuple<string,int> GetEndpoint(IIndicationMonitor monitor);
        string[] EndpointList { get; }
        string SubscriptionBinding { get; }
        string SubscriptionCredentialType { get; }
        string SubscriptionDataFormat { get; }
    }

    /// <summary>
    /// Contains IMS indication (publisher) service specific methods. This interface is
    /// exposed for unit testing.
    /// </summary>
    public interface IIndicationMonitorServiceTesting
    {
        /// <summary>
        /// Block until 
        /// a) a maintenance takes place or
        /// b) a milliseconds passes or
        /// c) cancelToken is signalized
        /// </summary>
        /// <param name="milliseconds">time in milliseconds</param>
        /// <param name="cancelToken">cancellation token</param>
        bool WaitForMaintenance(int milliseconds, CancellationToken cancelToken);
    }
}
