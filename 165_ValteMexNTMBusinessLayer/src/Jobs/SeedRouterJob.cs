/*
 * Runs a seed router job. It takes its host services, reads an XML SeedRouterJobConfiguration and
 * the optional job credential, asks SeedRouterBl for the router's subnets, and writes a
 * SeedRouterJobResult to the SeedRouterJob result stream. Any failure after the host check,
 * including error text returned by the lookup, is written to the same stream as a JobFailedResult
 * instead of being thrown. Cancel does nothing, so a running lookup cannot be stopped through this
 * class.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Serialization;
using ValteMex.JobEngine.Streaming;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.BusinessLayer.SeedRouter;
using ValteMex.NTM.Data;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.Orion.Common;

namespace ValteMex.NTM.BusinessLayer.Jobs
{
    /// <summary>
    /// Class representing SeedRouter job.
    /// </summary>
    public class SeedRouterJob : IJob2
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Access to job description and its configuration. 
        /// </summary>
        private IJobDescriptionService jobDescriptionService;

        /// <summary>
        /// Access to reporting job progress info.
        /// </summary>
        private IJobProgressService jobProgessService;

        /// <summary>
        /// Storage for job result streams.
        /// </summary>
        private IJobResultStorage jobResultStorage;

        /// <summary>
        /// Cancels running job.
        /// </summary>
        public void Cancel()
        {
        }

        /// <summary>
        /// Executes this job.
        /// </summary>
        public void Execute(IJobResultStorage output)
        {
            // This result-storage overload always throws; the job runs only through
            // Execute(IJobExecutionHost).
            throw new NotImplementedException("Version 1 is not supported.");
        }

        public void Execute(IJobExecutionHost host)
        {
            // The check sits outside the try, so a null host throws ArgumentException to the
            // caller rather than producing a failed result.
            if (host == null)
            {
                throw new ArgumentException(nameof(host));
            }

            try
            {
                SeedRouterJobConfiguration configuration;
                // Errors in service lookup, configuration parsing and credential handling are
                // logged and rethrown to the outer catch.
                try
                {
                    ConfigureJobServices(host);

                    configuration = jobDescriptionService.JobDescription.JobDetailConfiguration
                        .FromXmlString<SeedRouterJobConfiguration>();
                    NTMJobCredential credential;
                    // A present credential must have the NTMJobCredential type and is deserialized
                    // from its XML Data; otherwise a default NTMJobCredential is used.
                    if (jobDescriptionService.JobDescription.Credential != Credential.Empty)
                    {
                        if (jobDescriptionService.JobDescription.Credential.CredentialType !=
                            NTMJobCredential.Type)
                        {
                            Log.Error("Wrong credential type");
                            throw new ArgumentException("Wrong credentials type");
                        }

                        credential =
                            SerializationHelper<NTMJobCredential>.FromXml(jobDescriptionService.JobDescription.Credential
                                .Data);
                    }
                    else
                    {
                        credential = new NTMJobCredential();
                    }

                    // The credential is imported in both cases, so the configuration always
                    // receives one, possibly the default.
                    configuration.ImportCredentials(credential);
                }
                catch (Exception ex)
                {
                    Log.Error("Error deserializing job detailed configuration", ex);
                    throw;
                }

                Log.Debug("Job configuration deserialized");

                var blSeedRouter = new SeedRouterBl();

                string errData;
                // FindRouterSubnets reports errors through errData, so the subnets are taken first
                // and errData is checked afterwards.
                var result = new SeedRouterJobResult
                {
                    Subnets = blSeedRouter.FindRouterSubnets(configuration.Router, configuration.Credentials, out errData)
                };

                // Any non-empty error text becomes an exception, which sends control to the outer
                // catch so a JobFailedResult replaces the subnet result.
                if (!string.IsNullOrEmpty(errData))
                {
                    Log.Error($"SeedRourter job errored with: {errData}");
                    throw new Exception(errData);
                }
                Log.Debug("Job results successfully retrieved. Returning result.");
                // Success and failure results share the SeedRouterJob stream name, so readers tell
                // them apart by the serialized type.
                using (var stream = jobResultStorage.CreateStream("SeedRouterJob"))
                {
                    var serializer = new DataContractSerializer(typeof(SeedRouterJobResult));
                    serializer.WriteObject(stream, result);
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message goes into the failed result. The full exception is logged and
                // Execute does not rethrow.
                Log.Error($"Seed router job execution failed with error: {ex}");

                using (var stream = jobResultStorage.CreateStream("SeedRouterJob"))
                {
                    var serializer = new DataContractSerializer(typeof(JobFailedResult));
                    serializer.WriteObject(stream, new JobFailedResult() { ErrorMessage = ex.Message });
                }
            }
        }

        /// <summary>
        /// Looks up the three host services in order and throws at the first missing one, which
        /// leaves the later fields null.
        /// </summary>
        private void ConfigureJobServices(IJobExecutionHost host)
        {
            if (host == null)
            {
                Log.Error("Job execution host is null");
                throw new ArgumentException(nameof(host));
            }

            jobDescriptionService = host.GetHostService<IJobDescriptionService>();
            if (jobDescriptionService == null)
            {
                Log.Error("Unable to get jobDescriptionService.");
                throw new NullReferenceException("Unable to get jobDescriptionService.");
            }

            jobProgessService = host.GetHostService<IJobProgressService>();
            if (jobProgessService == null)
            {
                Log.Error("Unable to get jobProgessService");
                throw new NullReferenceException("Unable to get jobDescriptionService.");
            }

            jobResultStorage = host.GetHostService<IJobResultStorage>();
            if (jobResultStorage == null)
            {
                Log.Error("Unable to get JobResultStorage");
                throw new NullReferenceException("Unable to get jobDescriptionService.");
            }
        }
    }
}
