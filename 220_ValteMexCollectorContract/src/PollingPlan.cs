using System;
using System.Collections.Generic;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Security;

namespace ValteMex.Collector.Contract
{
    /// <summary>
    /// A plug-in's polling plan: the host calls UpdatePolling for a polling description and its
    /// entities, and the plan schedules (or removes) the job that polls them.
    /// </summary>
    public abstract class PollingPlan
    {
        public abstract void UpdatePolling(IUpdatePollingContext context);
    }

    /// <summary>
    /// What the host hands a plan: the description, its entities, the plug-in's data context and the
    /// host's services (ICollectorJobScheduler, IEntityManager).
    /// </summary>
    public interface IUpdatePollingContext
    {
        PollingDescription Description { get; }

        IEnumerable<Entity> Entities { get; }

        DataContext Context { get; }

        ICollectorHost Host { get; }
    }

    public interface ICollectorHost
    {
        T GetHostService<T>();
    }

    /// <summary>
    /// Which entities one polling covers and the plug-in's data for it.
    /// </summary>
    [Serializable]
    public class PollingDescription
    {
        public string DescriptionID { get; set; }

        public int[] Entities { get; set; }

        public DataContext Data { get; set; }

        public bool IsCustomDebugLogEnabled { get; set; }
    }

    /// <summary>
    /// A plug-in's serialized data (XML).
    /// </summary>
    [Serializable]
    public class DataContext
    {
        public static readonly DataContext Empty = new DataContext();

        public string Data { get; set; }
    }

    /// <summary>
    /// A property of an entity type that a plug-in's polling reads.
    /// </summary>
    [Serializable]
    public class PollingProperty
    {
        public PollingProperty(string netObjectType, string propertyName)
        {
            NetObjectType = netObjectType;
            PropertyName = propertyName;
        }

        public string NetObjectType { get; private set; }

        public string PropertyName { get; private set; }
    }

    public interface ICollectorJobScheduler
    {
        void CreateJob(string jobKey, PollerJob job);

        void RemoveJob(string jobKey);
    }

    public interface IEntityManager
    {
        /// <summary>
        /// The entity by its identifier ("N:5"); throws when there is none.
        /// </summary>
        Entity GetEntity(string entityIdentifier);

        /// <summary>
        /// The entity by its identifier, or null.
        /// </summary>
        Entity TryGetEntity(string entityIdentifier);
    }

    public enum PollerJobType
    {
    }

    /// <summary>
    /// A job that a plan hands the scheduler: how often it runs and what the job engine runs.
    /// </summary>
    public class PollerJob
    {
        public PollerJobType JobType { get; set; }

        public TimeSpan Frequency { get; set; }

        public JobDescription JobDescription { get; set; }

        public bool IsCustomDebugLogEnabled { get; set; }

        public bool SupportsAgent { get; set; }
    }

    /// <summary>
    /// The collector's side of a job engine job: the host seals Credential for the job engine.
    /// </summary>
    public class JobDescription
    {
        public string TypeName { get; set; }

        public string JobDetailConfiguration { get; set; }

        public CredentialBase Credential { get; set; }

        public HostAddress TargetNode { get; set; }

        public TimeSpan Timeout { get; set; }

        public string ThrottleGroup { get; set; }

        public float JobWeight { get; set; }
    }
}
