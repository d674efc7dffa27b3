using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Collector.Contract;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Collector.Plugins.Pollers;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Collector.Plugins.Enums;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Collector.Plugins.DAL;
using HostAddress = ValteMex.JobEngine.HostAddress;

namespace ValteMex.Orion.Collector.Plugins
{
    /// <summary>
    /// Base class for pollers based polling plans
    /// </summary>
    public abstract class PollersPollingPlanBase : PollingPlan
    {
        static protected readonly Log log = new Log();
        ValteMex.Orion.Collector.Plugins.DAL.ISettingsDAL settingsDAL = null;

        protected PollersPollingPlanBase()
        {
        }

        public ValteMex.Orion.Collector.Plugins.DAL.ISettingsDAL SettingsDAL
        {
            get
            {
                if (settingsDAL == null)
                {
                    settingsDAL = new ValteMex.Orion.Collector.Plugins.DAL.SettingsDAL();
                }
                return settingsDAL;
            }
            set
            {
                settingsDAL = value;
            }
        }

        ValteMex.Orion.Core.Common.DALs.IPollersDAL pollersDAL = null;
        public ValteMex.Orion.Core.Common.DALs.IPollersDAL PollersDAL
        {
            get
            {
                if (pollersDAL == null)
                {
                    pollersDAL = new ValteMex.Orion.Core.Common.DALs.PollersDAL();
                }
                return pollersDAL;
            }
            set
            {
                pollersDAL = value;
            }
        }

        /// <summary>
        /// Return the job, schedule, pollerType and the targetNode. 
        /// Example: job = Poller, schedule=System.TimeSpan.FromMinutes(15), jobName = "APM.Centos.Usage, targetNode = Credential and ip address
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected abstract JobInfo GetJobInfo(IUpdatePollingContext context);

        /// <summary>
        /// returns job info
        /// </summary>
        /// <param name="context"></param>
        /// <param name="jobDescription"></param>
        /// <returns></returns>
        protected virtual JobInfo GetJobInfo(IUpdatePollingContext context, PollersJobDescription jobDescription)
        {
            return GetJobInfo(context);
        }

        /// <summary>
        /// ID of node to which the object belongs or is in that case when entity is a node then entity ID
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        protected abstract int GetParentNodeID(IUpdatePollingContext context, Entity entity);

        /// <summary>
        /// Return an instance of PollersJobSettingsProvider that can return the proper global settings, single poller and pollers settings. 
        /// </summary>
        /// <returns></returns>
        protected abstract IPollersJobSettingsProvider GetJobSettingsProvider();

        /// <summary>
        /// Return the Poller settings.  For example, if poller was "APM.Centos.Usage", then it would return an instance of 
        /// PollerSettingsCentOSUsage from the cascading plugin project APM.Collector.Plugins.Cascading
        /// </summary>
        /// <param name="context"></param>
        /// <param name="poller"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        protected abstract PollerSettingsBase GetPollerSettings(IUpdatePollingContext context, PollerAssignment poller, Entity entity);

        /// <summary>
        /// returns poller settings and optionally use contextData (may contain entity override settings)
        /// </summary>
        /// <param name="context"></param>
        /// <param name="poller"></param>
        /// <param name="entity"></param>
        /// <param name="contextData"></param>
        /// <returns></returns>
        protected virtual PollerSettingsBase GetPollerSettings(IUpdatePollingContext context, PollerAssignment poller, Entity entity, string contextData)
        {
            return GetPollerSettings(context, poller, entity);
        }

        /// <summary>
        /// Determine whether polling should be done on the given poller and entity.  This is used primarily for the PollNow functionality. 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="poller"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        protected virtual bool IsPollingActive(IUpdatePollingContext context, PollerAssignment poller, Entity entity)
        {
            return true;
        }

        /// <summary>
        /// Cascading supports Polling Agent
        /// </summary>
        protected virtual bool SupportsAgent
        {
            get { return false; }
        }

        protected virtual SerializationMethod SerializationMethod { get { return SerializationMethod.Xml; } }

        /// <summary>
        /// True when all active pollers of the last UpdatePolling call are asynchronous.
        /// </summary>
        protected bool IsAsyncExecution { get; set; }

        /// <summary>
        /// Creates a poller instance only to test whether it implements IPollerAsync.
        /// </summary>
        public static bool IsPollerAsynchronous(string pollerType)
        {
            IPoller poller = PollerFactory.GetInstance().CreatePoller(pollerType);
            return (poller is IPollerAsync);
        }

        /// <summary>
        /// Determines if the poller is Async based upon the pollerType 
        /// </summary>
        /// <param name="poller"></param>
        protected virtual bool IsPollerAsynchronous(PollerAssignment poller)
        {
            return IsPollerAsynchronous(poller.PollerType);
        }

        /// <summary>
        /// Generic method that takes entities and their pollers and assigns them a job to perform in the polling engine.
        /// </summary>
        /// <param name="context"></param>
        public override void UpdatePolling(IUpdatePollingContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            // An empty data context cannot be polled, so it is treated like a missing argument.
            if (context.Context == DataContext.Empty)
                throw new ArgumentNullException("context.Context");

            ICollectorJobScheduler jobScheduler = context.Host.GetHostService<ICollectorJobScheduler>();
            IEntityManager entityManager = context.Host.GetHostService<IEntityManager>();

            IPollersJobSettingsProvider settingsProvider = GetJobSettingsProvider();

            // A set, so each parent node's settings and credentials are fetched once even when
            // many entities share it.
            var nodesForSettings = new HashSet<int>();

            //Create a job to do the work
            PollersJobDescription jobDescription = new PollersJobDescription();
            PollersJobCredentials jobCreds = new PollersJobCredentials();

            // The poller assignments come from the plan's stored XML description, not from the
            // entities themselves.
            PollersPollingDescriptionDataContext customData = PollersPollingDescriptionDataContext.FromXmlString(context.Description.Data.Data);

            // Starts true and drops to false at the first synchronous active poller; with no
            // active pollers it stays true.
            IsAsyncExecution = true;

            //Loop through all entities
            foreach (var entity in context.Entities)
            {
                //Need to keep track of how many nodes are associated with these NetObjects for getting job settings
                var parentNodeId = GetParentNodeID(context, entity);

                // The node is recorded even when none of its pollers end up active, so its
                // settings are still loaded.
                nodesForSettings.Add(parentNodeId);

                //Loop through all pollers for the plugin
                foreach (var poller in customData.Pollers.Where(p => p.NetObjectType.Equals(entity.NetObjectType, StringComparison.InvariantCultureIgnoreCase) && p.NetObjectID == entity.Id))
                {
                    //Determine if we should still poll since this could have been pollNow scenario
                    if (IsPollingActive(context, poller, entity))
                    {
                        // Skips the poller factory lookup once a synchronous poller has already
                        // been found.
                        if (IsAsyncExecution && !IsPollerAsynchronous(poller))
                            IsAsyncExecution = false;

                        PollerConfiguration pollerConfig = new PollerConfiguration();
                        pollerConfig.Assignment = poller;

                        pollerConfig.Settings = GetPollerSettings(context, poller, entity, customData.CustomData);
                        // SettingID links the poller to the per-node entry added to Settings and
                        // Credentials below.
                        pollerConfig.SettingID = parentNodeId;
                        jobDescription.Pollers.Add(pollerConfig);
                    }
                }
            }

            // Job info is needed before the empty check because its key is used to remove the job.
            var jobInfo = GetJobInfo(context, jobDescription);

            //if there are no pollers to be done, then remove the scheduled job
            if (jobDescription.Pollers.Count == 0)
            {
                // With no active pollers the existing job is removed instead of being scheduled
                // empty.
                jobScheduler.RemoveJob(jobInfo.JobKey);
                return;
            }

            jobDescription.GlobalSettings = settingsProvider.GetGlobalSettings(context);

            foreach (var node in nodesForSettings)
            {
                //Need the nodeEntity so that GetSingleNodeSettings can look up the original node if NetObjects.Node Id == NetObjectId
                Entity nodeEntity = null;
                try
                {
                    // Node entities are looked up by the "N:" key, e.g. node 42 gives "N:42".
                    nodeEntity = entityManager.GetEntity(String.Format("N:{0}", node));
                }
                catch (Exception ex)
                {
                    // On failure nodeEntity stays null and is still passed to the settings
                    // provider, so the node keeps its entries.
                    log.Warn(String.Format("Unable to obtain entity for N:{0} from inventory, job scheduling failed", node), ex);
                }

                // Dictionary Add throws on a duplicate key; the set above keeps node IDs unique.
                jobDescription.Settings.Add(node, settingsProvider.GetSettings(context, nodeEntity));
                jobCreds.Credentials.Add(node, settingsProvider.GetCredentials(context, nodeEntity));
            }

            //Add the job to the job scheduler so that the job is distributed to a polling engine automatically. 

            jobScheduler.CreateJob(jobInfo.JobKey, CreateJob(jobDescription, jobCreds, jobInfo, context));
        }

        protected class JobInfo
        {
            public string JobKey;
            public PollerJobType JobType;
            public TimeSpan Frequency;
            public TimeSpan Timeout;
            public string JobTypeName;
            public HostAddress TargetNode;
            public string ThrottleGroup;
            public float BaseJobWeight = 1.0f;
        }

        /// <summary>
        /// Constructs a PollerJob object
        /// </summary>
        /// <param name="jobDescription"></param>
        /// <param name="creds"></param>
        /// <param name="jobInfo"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        PollerJob CreateJob(PollersJobDescription jobDescription, PollersJobCredentials creds, JobInfo jobInfo, IUpdatePollingContext context)
        {
            PollerJob job = new PollerJob();
            job.JobType = jobInfo.JobType;
            job.Frequency = jobInfo.Frequency;
            job.JobDescription = new JobDescription();
            job.JobDescription.TargetNode = jobInfo.TargetNode;
            job.JobDescription.Credential = creds;
            job.JobDescription.JobDetailConfiguration = CreateJobDetailConfiguration(jobDescription);
            job.JobDescription.TypeName = jobInfo.JobTypeName;
            job.JobDescription.Timeout = jobInfo.Timeout;
            job.JobDescription.ThrottleGroup = jobInfo.ThrottleGroup;
            // Weight grows with entity count, e.g. base 1.0 and 8 entities give 8.0, including
            // entities without active pollers.
            job.JobDescription.JobWeight = jobInfo.BaseJobWeight * context.Entities.Count();
            job.IsCustomDebugLogEnabled = context.Description.IsCustomDebugLogEnabled;
            job.SupportsAgent = SupportsAgent;
            return job;
        }

        /// <summary>
        /// creates job configuration for xml or json serialization
        /// </summary>
        /// <param name="jobDescription"></param>
        /// <returns></returns>
        protected string CreateJobDetailConfiguration(PollersJobDescription jobDescription)
        {
            // Any method other than Json falls back to XML.
            if (SerializationMethod == SerializationMethod.Json)
            {
                return jobDescription.ToJsonString();
            }
            
            return jobDescription.ToXmlString();
        }
    }

}
