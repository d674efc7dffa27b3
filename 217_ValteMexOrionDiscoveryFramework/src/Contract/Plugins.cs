using System.Collections.Generic;
using System.Linq;
using System.Net;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.Models;

namespace ValteMex.Orion.Discovery.Contract
{
    /// <summary>
    /// The endpoints a finished discovery scanned, with what each activity found on them.
    /// </summary>
    public class DiscoveryRun
    {
        public DiscoveryRun()
        {
            Endpoints = new List<DiscoveredEndpoint>();
        }

        public List<DiscoveredEndpoint> Endpoints { get; private set; }
    }

    /// <summary>
    /// The job a discovery runs for: its engine and profile and the plug-ins' job descriptions.
    /// </summary>
    public class DiscoveryJobContext
    {
        public DiscoveryJobContext()
        {
            JobDescriptions = new List<DiscoveryPluginJobDescriptionBase>();
            Settings = new List<object>();
        }

        /// <summary>
        /// Settings of the whole job that the activities read beside their plug-in's description.
        /// </summary>
        public List<object> Settings { get; private set; }

        public int EngineId { get; set; }
        public int? ProfileId { get; set; }
        public int HopCount { get; set; }
        public List<DiscoveryPluginJobDescriptionBase> JobDescriptions { get; private set; }
    }

    /// <summary>
    /// A plug-in job description that names the targets of the job.
    /// </summary>
    public interface IDiscoveryTargetsJobDescription
    {
        List<DiscoveryTargetBase> Targets { get; }
    }

    /// <summary>
    /// A plug-in job description that carries the credentials the job tries.
    /// </summary>
    public interface IDiscoveryCredentialsJobDescription
    {
        List<Credential> Credentials { get; }
    }
}

namespace ValteMex.Orion.Discovery.Contract.Models
{
    /// <summary>
    /// Where a discovery looks: one address, a range or a subnet.
    /// </summary>
    public abstract class DiscoveryTargetBase
    {
        public abstract IEnumerable<IPAddress> GetAddresses();
    }
}

namespace ValteMex.Orion.Discovery.Contract.DiscoveryPlugin
{
    /// <summary>
    /// A discovery plug-in: the activities it adds to the detection and inventory phases, how it reads
    /// its result from a finished run, and how it stores that result.
    /// </summary>
    public interface IDiscoveryPlugin
    {
        IList<Activity> GetDetectionDefinitions();

        IList<InventoryStep> GetInventoryDefinitions();

        DiscoveryPluginResultBase GetProfileResultFromDiscoveryRun(DiscoveryRun discoveryRun, DiscoveryJobContext jobContext);

        void StoreDiscoveryResult(DiscoveryResultBase result);
    }

    /// <summary>
    /// A plug-in that reworks the whole result before the results are stored.
    /// </summary>
    public interface IBussinessLayerPostProcessing
    {
        void ProcessDiscoveryResult(DiscoveryResultBase result);
    }
}
