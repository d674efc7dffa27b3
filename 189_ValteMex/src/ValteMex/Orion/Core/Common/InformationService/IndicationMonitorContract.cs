using ValteMex.InformationService.Contract2.PubSub;
using System;
using System.ComponentModel;

namespace ValteMex.Orion.Core.Common.InformationService
{
    /// <summary>
    /// Abstact IMS PubSub model of indication monitor.
    /// </summary>
    public interface IIndicationMonitor : INotificationSubscriber, ISupportInitialize, IDisposable
    {
        IIndicationMonitorControl GetControl();
        string ActiveSubscription { get; }
        string SubscriptionQuery { get; }
    }

    /// <summary>
    /// Abstract IMS PubSub model of indication monitor control.
    /// </summary>
    public interface IIndicationMonitorControl
    {
        /// <summary>
        /// Every method here returns bool; C# requires each out value to be assigned even on false,
        /// so read it only after checking the result.
        /// </summary>
        bool Accept(string subscription, out IIndicationMonitor monitor);
        bool GetMonitor(out IIndicationMonitor monitor);
        bool GetCurrent(out string subscription);
        bool Subscribe(out string subscription);
        void Unsubscribe(string subscription);
    }
}
