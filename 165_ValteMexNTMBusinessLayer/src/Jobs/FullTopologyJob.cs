/*
 * Runs a topology job in one Execute call: it takes its host services, reads the XML job
 * configuration and an optional job credential, creates a new database file, and runs the
 * credentials, discovery, polling and calculation phases in that order against it. All phases
 * share one service container that holds parts of the configuration and a storage over that
 * database. Discovery and polling progress is serialized to XML and sent to the progress service.
 * Cancel sets a flag that is checked between phases, and it cancels each phase created so far. On
 * success the database path is written to the result stream; on any failure a JobFailedResult is
 * written instead.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Runtime.Serialization;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Serialization;
using ValteMex.JobEngine.Streaming;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer.Jobs.Phases;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.NTM.Strings;
using ValteMex.Orion.Common;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.BusinessLayer.Jobs
{
    /// <summary>
    /// Class representing full topology (discovery, poll, calculation) job.
    /// </summary>
    public class FullTopologyJob : IJob2
    {
        /// <summary>
        /// These three host services stay null until ConfigureJobServices runs inside Execute,
        /// which is why Cancel checks the progress service for null.
        /// </summary>
        private IJobDescriptionService jobDescriptionService;

        private IJobProgressService jobProgessService;

        private IJobResultStorage jobResultStorage;

        private static readonly Log Log = new Log();

        /// <summary>
        /// GeneratePhases fills this list in run order and Cancel walks it. It holds only the
        /// phases created so far, so a Cancel that comes before Execute cancels no phase.
        /// </summary>
        private readonly List<TopologyJobPhase> phases = new List<TopologyJobPhase>();
        /// <summary>
        /// Only Cancel sets this flag and nothing clears it. Execute checks it before each phase,
        /// and again after the loop to skip writing results.
        /// </summary>
        private bool abort;

        /// <summary>
        /// Cancels running job.
        /// </summary>
        public void Cancel()
        {
            try
            {
                // The flag is set first, so the phase loop in Execute stops starting new phases
                // even if cancelling the current phase throws.
                abort = true;

                foreach (var phase in phases)
                {
                    // Each phase cancels its own running engine. Phases that have not started, or
                    // whose Cancel is empty, do nothing.
                    phase.Cancel();
                }

                Log.Info("Job cancelled.");
                if (jobProgessService != null)
                {
                    jobProgessService.UpdateProgress(Resources.LSLIBCODE_VB0_5);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so Cancel never throws to its caller.
                Log.Error($"Error during cancelling job: {ex}");
            }
        }

        /// <summary>
        /// Executes this job.
        /// </summary>
        public void Execute(IJobResultStorage output)
        {
            // This result-storage overload always throws; the job runs only through
            // Execute(IJobExecutionHost).
            throw new NotSupportedException("Version 1 execute method not supported.");
        }

        public void Execute(IJobExecutionHost host)
        {
            // The null check sits outside the outer try, so this exception reaches the caller
            // instead of becoming a JobFailedResult.
            if (host == null)
            {
                throw new ArgumentNullException(nameof(host));
            }

            try
            {
                FullTopologyJobConfiguration configuration;
                NTMJobCredential credential;

                // Any failure in service lookup, configuration parsing or credential handling is
                // logged here and rethrown to the outer catch, which reports it as a failed
                // result.
                try
                {
                    ConfigureJobServices(host);

                    configuration = jobDescriptionService.JobDescription.JobDetailConfiguration
                        .FromXmlString<FullTopologyJobConfiguration>();
                    // The job credential is optional. A present credential must have the
                    // NTMJobCredential type, and its XML Data is deserialized and imported into
                    // the configuration. With no credential, a default NTMJobCredential is created
                    // and used only for the password in the result.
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

                        configuration.ImportCredentials(credential);
                    }
                    else
                    {
                        credential = new NTMJobCredential();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error deserializing job detailed configuration ", ex);
                    Log.Error("Error deserializing job detailed configuration", ex);
                    throw;
                }

                Log.Debug("Job configuration deserialized");

                var pluggedApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

                // A new GUID for each run gives each job its own database file name.
                var dbFileName = $"{Guid.NewGuid()}.db";

                // The MapfilesStorage setting is a format string whose {0} receives the common
                // application data folder. For example, a setting of {0}\Maps with C:\ProgramData
                // gives C:\ProgramData\Maps\<guid>.db.
                var finalDBPath = Path.Combine(string.Format(ConfigurationManager.AppSettings["MapfilesStorage"], pluggedApplicationData),
                    dbFileName);

                // DBScriptLocation is formatted the same way and is passed to the connection
                // provider together with the database path.
                var dbScriptPath = string.Format(ConfigurationManager.AppSettings["DBScriptLocation"], pluggedApplicationData);

                Log.Debug($"==={dbScriptPath}");
                // The provider is disposed once the phases end, before any result is written; only
                // the file path leaves this block.
                using (var connectionProvider = new SQLiteConnectionProvider(finalDBPath, dbScriptPath, () => string.Empty))
                {
                    var serviceContainer = new GenericServiceContainer();

                    // Creates the database and registers the services and phases. It must run
                    // before the loop, because the loop walks the list it fills.
                    GeneratePhases(configuration, serviceContainer, connectionProvider);

                    foreach (var item in phases)
                    {
                        // After a Cancel no later phase starts; the current phase ends when its
                        // own Cancel takes effect or when it finishes.
                        if (abort)
                        {
                            break;
                        }

                        item.Execute();
                    }
                }

                // A cancelled job returns with no result stream and no final progress message;
                // Cancel has already posted its own progress text.
                if (abort)
                {
                    return;
                }

                Log.Info("Returning job results");

                // The success result uses the same DiscoveryJobOutStream name as the failure
                // result, so readers tell them apart by the serialized type.
                using (var stream = jobResultStorage.CreateStream("DiscoveryJobOutStream"))
                {
                    var serializer = new DataContractSerializer(typeof(FullTopologyJobResult));
                    // The result carries the database path and the credential's password. With no
                    // job credential, this is the password of a default NTMJobCredential.
                    serializer.WriteObject(stream, new FullTopologyJobResult(finalDBPath, credential.Password));
                }

                RoleHelper.readWriteAcess(finalDBPath);

                Log.Info("Job successfully finished.");
                jobProgessService.UpdateProgress(Resources.LSLIBCODE_VB0_6);
            }
            catch (Exception ex)
            {
                // Any exception from configuration, the phases or result writing ends up here.
                // Only its Message goes into the JobFailedResult, and Execute does not rethrow.
                Console.WriteLine(string.Format("Full topology job execution failed with error: {0}", ex));
                Log.Error(string.Format("Full topology job execution failed with error: {0}", ex));

                using (var stream = jobResultStorage.CreateStream("DiscoveryJobOutStream"))
                {
                    var serializer = new DataContractSerializer(typeof(JobFailedResult));
                    serializer.WriteObject(stream, new JobFailedResult() { ErrorMessage = ex.Message });
                }
            }
        }

        /// <summary>
        /// Creates the target database first, then adds services to the shared container and phases
        /// to the list in run order: credentials, discovery, polling, calculation. Phase
        /// constructors only keep the container, so every service added here is present when any
        /// phase executes.
        /// </summary>
        private void GeneratePhases(FullTopologyJobConfiguration configuration, GenericServiceContainer serviceContainer,
            ConnectionProviderBase connectionProvider)
        {
            
            try
            {
                // A failure here is logged and rethrown, so no phase is added and Execute reports
                // a failed result.
                connectionProvider.CreateTargetDatabase();
            }
            catch(Exception ex)
            {
                Log.Error("Cannot create database.", ex);
                throw;
            }

            // Registered as StoreBase, the type that the credentials and discovery phases look up.
            serviceContainer.AddService<StoreBase>(new DefaultStorage(connectionProvider));

            serviceContainer.AddService(configuration.DiscoveryPhaseConfiguration);


            // The credentials and calculation phases get a null progress handler, and neither of
            // them calls it.
            phases.Add(new CredentialsPhase(serviceContainer, null));
            phases.Add(new DiscoveryPhase(serviceContainer, OnDiscoveryProgress));

            serviceContainer.AddService(configuration.PollingGlobalSettings);
            phases.Add(new PollingPhase(serviceContainer, OnPollingProgress));

            serviceContainer.AddService(configuration.TopologyCalculationSettings);
            serviceContainer.AddService(configuration.TopologyLoggingConfiguration);
            phases.Add(new CalculationPhase(serviceContainer, null));
        }

        private void OnPollingProgress(object sender, EventArgs args)
        {
            // Polling progress must arrive as PollingStatusArgs; any other type throws
            // ArgumentException with the text args.
            var statusArgs = args as Pollers.PollingStatusArgs;
            if (statusArgs == null)
            {
                throw new ArgumentException(nameof(args));
            }

            var model = new Pollers.PollingJobProgress
            {
                LastEndpoint = statusArgs.LastEndpoint,
                PercentsDone = statusArgs.PercentsDone
            };

            // The progress message is the model serialized to an XML string.
            jobProgessService.UpdateProgress(model.ToXmlString());
        }

        private void OnDiscoveryProgress(object sender, EventArgs args)
        {
            // Discovery progress must arrive as DiscoveryStatusArgs, otherwise ArgumentException
            // is thrown.
            var statusArgs = args as Discovery.Models.DiscoveryStatusArgs;
            if (statusArgs == null)
            {
                throw new ArgumentException(nameof(args));
            }

            var model = new Discovery.Models.DiscoveryJobProgress
            {
                CurrentEndpoint = statusArgs.ProgressInfo.EndPointName,
                DiscoveredObjects = statusArgs.ProgressInfo.DiscoveredNetObjects,
                HopNumber = statusArgs.ProgressInfo.HopNumber,
                IcmpResceived = statusArgs.ProgressInfo.ICMPPacketsReceived,
                LastDetectedEndpoint = statusArgs.LastDetectedEndPoint

            };
            // The last inventoried endpoint may be null, in which case a null string is sent
            // instead of calling ToString.
            model.LastDiscoveredEndpoint = statusArgs.LastInventoriedEndPoint == null
                ? null
                : statusArgs.LastInventoriedEndPoint.ToString();
            model.RequestsMade = statusArgs.ActivitiesFinished;
            // The discovery status phase is sent by its ToString name.
            model.DiscoveryPhase = statusArgs.ProgressInfo.Status.Phase.ToString();

            jobProgessService.UpdateProgress(model.ToXmlString());
        }

        /// <summary>
        /// Looks up the three host services in order and throws at the first one missing, which
        /// leaves the later fields unset.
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
