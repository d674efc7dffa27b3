using System;
using System.Collections.Generic;
using System.Net;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Interfaces;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Orion.Pollers.Framework.WMI;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Discovery.Contract.Interfaces
{
    /// <summary>
    /// Hands each activity the job description of its own plug-in.
    /// </summary>
    public interface IConfigurationManager
    {
        T GetJobDescription<T>() where T : class;
    }
}

namespace ValteMex.Orion.Discovery.Contract
{
    /// <summary>
    /// How far a job may reach beyond its targets.
    /// </summary>
    public class DiscoveryFlags
    {
        public bool DisableScopeExtension { get; set; }
        public bool IsOneShotDiscoveryJob { get; set; }
    }

    /// <summary>
    /// Endpoints that activities found while they ran (hosts behind a hypervisor, hops further on);
    /// the process scans them in its next iteration.
    /// </summary>
    public class NewEndpointsCollection
    {
        private readonly List<DiscoveredEndpoint> endpoints = new List<DiscoveredEndpoint>();

        public void AddNewEndpoint(DiscoveredEndpoint endpoint)
        {
            if (endpoint == null)
                return;
            lock (endpoints)
            {
                endpoints.Add(endpoint);
            }
        }

        public IList<DiscoveredEndpoint> TakeAll()
        {
            lock (endpoints)
            {
                var taken = new List<DiscoveredEndpoint>(endpoints);
                endpoints.Clear();
                return taken;
            }
        }
    }

    public class ActivityContext
    {
        public ActivityContext(IConfigurationManager configurationManager, DiscoveryFlags discoveryFlags)
        {
            ConfigurationManager = configurationManager;
            DiscoveryFlags = discoveryFlags;
            NewEndPoints = new NewEndpointsCollection();
        }

        public IConfigurationManager ConfigurationManager { get; private set; }
        public DiscoveryFlags DiscoveryFlags { get; private set; }
        public NewEndpointsCollection NewEndPoints { get; private set; }
    }

    /// <summary>
    /// One step of discovery on one endpoint (a detection or an inventory step).
    /// </summary>
    public abstract class Activity
    {
        protected abstract void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint);

        public virtual bool ShouldExecute(DiscoveredEndpoint endpoint)
        {
            return true;
        }

        /// <summary>
        /// Runs the step when it applies to the endpoint; a step that throws is reported as an error
        /// on the endpoint and the scan goes on.
        /// </summary>
        public void Run(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            if (!ShouldExecute(endpoint))
                return;
            try
            {
                Execute(activityContext, endpoint);
            }
            catch (Exception ex)
            {
                endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Error, ex.Message));
            }
        }

        protected ActivityResultBase GetBasicResult(DiscoveryOutcome outcome, string message = null)
        {
            return new ActivityResultBase { ActivityType = GetType(), Outcome = outcome, Message = message };
        }
    }
}

namespace ValteMex.Orion.Discovery.Contract.Inventory
{
    /// <summary>
    /// A step of the inventory phase: it fills the element it names on an endpoint already detected.
    /// </summary>
    public abstract class InventoryStep : Activity
    {
        protected abstract DiscoveredElement GetTargetElement(DiscoveredEndpoint endpoint);
    }

    /// <summary>
    /// An inventory step that sees the endpoint only through its safe view.
    /// </summary>
    public abstract class InventoryStepConditional : InventoryStep
    {
        public abstract void ExecuteSafe(ActivityContext activityContext, DiscoveredEndpointSafe endpoint);

        public abstract bool ShouldExecuteSafe(DiscoveredEndpointSafe endpoint);

        public abstract Type[] PublishedResultTypes { get; }

        public abstract Type[] RequestedResultTypes { get; }

        protected override void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            ExecuteSafe(activityContext, new DiscoveredEndpointSafe(endpoint));
        }

        public override bool ShouldExecute(DiscoveredEndpoint endpoint)
        {
            return ShouldExecuteSafe(new DiscoveredEndpointSafe(endpoint));
        }
    }
}

namespace ValteMex.Orion.Discovery.Contract.Protocols
{
    /// <summary>
    /// The SNMP agent that answered on an endpoint, with the credential it answered to.
    /// </summary>
    public class DiscoveredSnmpContext
    {
        public SnmpGlobalSettings GlobalSettings { get; set; }
        public SnmpSettings Settings { get; set; }
        public Credential Credentials { get; set; }
    }

    /// <summary>
    /// The WMI service that answered on an endpoint, with the account it answered to.
    /// </summary>
    public class DiscoveredWmiContext
    {
        public WmiGlobalSettings GlobalSettings { get; set; }
        public WmiSettings Settings { get; set; }
        public Credential Credentials { get; set; }
    }

    public static class ProtocolSettingsExtensions
    {
        public static SnmpSettings CloneWithDifferentIp(this SnmpSettings settings, IPAddress address)
        {
            var clone = (SnmpSettings)settings.Clone();
            clone.TargetIP = address;
            return clone;
        }

        public static WmiSettings CloneWithDifferentIp(this WmiSettings settings, IPAddress address)
        {
            var clone = (WmiSettings)settings.Clone();
            clone.TargetIP = address;
            return clone;
        }
    }
}
