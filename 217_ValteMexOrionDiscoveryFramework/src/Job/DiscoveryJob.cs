using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Contract.Interfaces;
using ValteMex.Orion.Discovery.Framework.Interfaces;
using ValteMex.Discovery.Detection.DetectionPhase;
using ValteMex.Orion.Discovery.Job.Discovery;

namespace ValteMex.Orion.Discovery.Job
{
    /// <summary>
    /// SNMP settings common to every plug-in of a job.
    /// </summary>
    public class DiscoveryCommonSnmpConfiguration
    {
        public int MaxSnmpReplies { get; set; }
        public TimeSpan SnmpTimeout { get; set; }
        public int SnmpRetries { get; set; }
        public uint SnmpPort { get; set; }
    }

    /// <summary>
    /// A whole discovery job: the engine and profile it runs for, its reach and the job description of
    /// every plug-in.
    /// </summary>
    public class OrionDiscoveryJobDescription
    {
        public OrionDiscoveryJobDescription()
        {
            DiscoveryPluginJobDescriptions = new List<DiscoveryPluginJobDescriptionBase>();
            SnmpConfiguration = new DiscoveryCommonSnmpConfiguration();
        }

        public bool DisableICMP { get; set; }
        public int EngineId { get; set; }
        public int HopCount { get; set; }
        public TimeSpan IcmpTimeout { get; set; }
        public int? ProfileId { get; set; }
        public DiscoveryCommonSnmpConfiguration SnmpConfiguration { get; set; }
        public List<DiscoveryPluginJobDescriptionBase> DiscoveryPluginJobDescriptions { get; private set; }
    }

    public static class OrionDiscoveryJob
    {
        public static DiscoveryJobContext GetDiscoveryJobContextFromJobDescription(OrionDiscoveryJobDescription jobDescription)
        {
            if (jobDescription == null)
                throw new ArgumentNullException(nameof(jobDescription));

            var context = new DiscoveryJobContext
            {
                EngineId = jobDescription.EngineId,
                ProfileId = jobDescription.ProfileId,
                HopCount = jobDescription.HopCount
            };
            context.JobDescriptions.AddRange(jobDescription.DiscoveryPluginJobDescriptions);
            context.Settings.Add(jobDescription.SnmpConfiguration);
            return context;
        }
    }

    /// <summary>
    /// Finds the job description of one plug-in by its type.
    /// </summary>
    public class DiscoveryConfigurationManager : IConfigurationManager
    {
        private readonly DiscoveryJobContext jobContext;

        public DiscoveryConfigurationManager(DiscoveryJobContext jobContext)
        {
            this.jobContext = jobContext;
        }

        public T GetJobDescription<T>() where T : class
        {
            return jobContext.JobDescriptions.OfType<T>().FirstOrDefault()
                ?? jobContext.Settings.OfType<T>().FirstOrDefault();
        }
    }

    /// <summary>
    /// The credentials the job tries, in the order the job descriptions give them.
    /// </summary>
    public class DiscoveryCredentialManager
    {
        public DiscoveryCredentialManager(IEnumerable<Credential> credentials)
        {
            Credentials = credentials.ToList();
        }

        public IList<Credential> Credentials { get; private set; }
    }

    /// <summary>
    /// Builds the process, configuration and credentials of one job.
    /// </summary>
    public class DiscoveryManager
    {
        public IDiscoveryProcess GetDiscoveryProcess(DiscoveryJobContext jobContext, IList<IDiscoveryPlugin> plugins)
        {
            return new DiscoveryProcess(jobContext, plugins);
        }

        public IConfigurationManager GetDiscoveryConfiguration(DiscoveryJobContext jobContext)
        {
            return new DiscoveryConfigurationManager(jobContext);
        }

        public DiscoveryCredentialManager GetDiscoveryCredentialManager(DiscoveryJobContext jobContext)
        {
            return new DiscoveryCredentialManager(jobContext.JobDescriptions
                .OfType<IDiscoveryCredentialsJobDescription>()
                .SelectMany(description => description.Credentials));
        }
    }
}

namespace ValteMex.Orion.Discovery.Job.Logging
{
    /// <summary>
    /// Writes what a finished run found to the log.
    /// </summary>
    public class ResultDumpLogger
    {
        private static readonly Log log = new Log();

        public void DumpDiscoveryResult(DiscoveryRun run, DiscoveryJobContext jobContext)
        {
            if (run == null)
                return;
            log.InfoFormat("Discovery of profile {0} scanned {1} endpoints", jobContext?.ProfileId, run.Endpoints.Count);
            foreach (var endpoint in run.Endpoints)
            {
                foreach (var result in endpoint.ActivityResults)
                {
                    log.DebugFormat("{0}: {1} {2} {3}", endpoint.IPAddress, result.ActivityType?.Name, result.Outcome, result.Message);
                }
            }
        }
    }
}
