using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading;
using ValteMex.JobEngine;
using ValteMex.NTM.BusinessLayer.Jobs;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.JobSchedulingService;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.NTM.JobSchedulingService.Contract.Enums;
using ValteMex.Orion.Core.Models.Discovery;
using Xunit;

namespace NTM.Tests
{
    [ServiceContract(Namespace = JobEngineConstants.ContractsNamespace2007, Name = "JobScheduler")]
    public interface IJobEngineScheduler
    {
        [OperationContract(Name = "AddJob")]
        Guid AddJob(ScheduledJob jobConfiguration);

        [OperationContract(Name = "CancelJob")]
        void CancelJob(Guid jobId);

        [OperationContract(Name = "GetPublicKey")]
        string GetPublicKey();

        [OperationContract(Name = "UpdateJob")]
        void UpdateJob(Guid jobId, ScheduledJob job, bool executeImmediately);
    }

    /// <summary>
    /// The job engine's scheduler (not in the tree) for the test: it takes the jobs that the
    /// scheduling service adds, gives each an id, notes the jobs it is asked to update or cancel and
    /// hands out the public half of its key.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class JobEngineScheduler : IJobEngineScheduler
    {
        public List<ScheduledJob> Jobs { get; } = new List<ScheduledJob>();

        public Guid AddJob(ScheduledJob jobConfiguration)
        {
            Jobs.Add(jobConfiguration);
            return Guid.NewGuid();
        }

        public List<Guid> Cancelled { get; } = new List<Guid>();

        public void CancelJob(Guid jobId)
        {
            Cancelled.Add(jobId);
        }

        /// <summary>The key whose public half protects the credentials a client sends with a job.</summary>
        public RSACryptoServiceProvider Key { get; } = new RSACryptoServiceProvider();

        public string GetPublicKey()
        {
            return Key.ToXmlString(false);
        }

        public List<Tuple<Guid, bool>> Updated { get; } = new List<Tuple<Guid, bool>>();

        public void UpdateJob(Guid jobId, ScheduledJob job, bool executeImmediately)
        {
            Updated.Add(Tuple.Create(jobId, executeImmediately));
        }
    }

    // Run apart from the SNMP polling classes: with this test's WCF hosts opening beside it, the plan
    // executor's address poll came back without a result (seen, not followed further).
    [Collection(SnmpdOnAgentPort.Collection)]
    public class JobSchedulingServiceTests
    {
        /// <summary>The job engine's table of scheduled jobs, which 171 reads.</summary>
        private const string ScheduledJobTable = "CREATE TABLE ScheduledJob (JobID GUID, NotificationAddress TEXT, Job TEXT, Frequency INTEGER, InitialWait INTEGER, IsOneShot INTEGER, State TEXT, RunAtTime DATETIME, CronExpression TEXT)";

        private static readonly NetTcpBinding Binding = new NetTcpBinding(SecurityMode.None);

        [Fact]
        public void ClientSchedulesAJobThatTheServiceMonitorsListsTheProgressTheEngineReportsAndCancels()
        {
            var engine = new JobEngineScheduler();
            WithSchedulingService(engine, () =>
            {
                var client = new ChannelFactory<IJobSchedulingService>(Binding, "net.tcp://127.0.0.1:27790/NTM/JobScheduling").CreateChannel();
                var job = new ScheduledJob
                {
                    Job = new JobDescription
                    {
                        TypeName = typeof(CredentialsTestJob).AssemblyQualifiedName,
                        JobNamespace = typeof(CredentialsTestJob).Namespace,
                        JobDetailConfiguration = "<CredentialsJobConfiguration />"
                    },
                    State = "CredentialsTestJob",
                    IsOneShot = true
                };

                var jobId = client.ScheduleJob(job);

                // The engine got the job with the service's events address to report to.
                Assert.Equal("net.tcp://127.0.0.1:27791/NTM/SchedulerEvents", Assert.Single(engine.Jobs).NotificationAddress);
                Assert.Equal(JobStatus.UpToDate, client.GetJobStatus(jobId));
                Assert.Equal(JobStatus.Unknown, client.GetJobStatus(Guid.NewGuid()));

                var events = new ChannelFactory<IJobSchedulerEvents>(Binding, engine.Jobs[0].NotificationAddress).CreateChannel();
                events.OnJobProgress(new[] { new JobProgress(jobId, "CredentialsTestJob", "testing 127.0.0.1") });
                var records = new List<string>();
                for (var i = 0; i < 50 && records.Count == 0; i++)
                {
                    Thread.Sleep(100);
                    records = client.GetJobProgressRecords(jobId, 0).ToList();
                }

                Assert.Equal(new[] { "testing 127.0.0.1" }, records);
                Assert.Equal(JobStatus.InProgress, client.GetJobStatus(jobId));

                client.CancelJob(jobId);

                Assert.Equal(new[] { jobId }, engine.Cancelled);
                Assert.Equal(JobStatus.Unknown, client.GetJobStatus(jobId));
            });
        }

        [Fact]
        public void TheResultOfAJobThatTheEngineFinishesIsStoredAndGivenToTheClientOnce()
        {
            var engine = new JobEngineScheduler();
            WithSchedulingService(engine, () =>
            {
                var client = new ChannelFactory<IJobSchedulingService>(Binding, "net.tcp://127.0.0.1:27790/NTM/JobScheduling").CreateChannel();
                var jobId = client.ScheduleJob(new ScheduledJob
                {
                    Job = new JobDescription
                    {
                        TypeName = typeof(SeedRouterJob).AssemblyQualifiedName,
                        JobNamespace = typeof(SeedRouterJob).Namespace,
                        JobDetailConfiguration = "<SeedRouterJobConfiguration />"
                    },
                    State = "SeedRouterJob",
                    IsOneShot = true
                });
                var serializer = new DataContractSerializer(typeof(SeedRouterJobResult));
                var output = new MemoryStream();
                serializer.WriteObject(output, new SeedRouterJobResult { Subnets = new List<Subnet> { new Subnet("10.0.0.0", "255.0.0.0") } });

                var events = new ChannelFactory<IJobSchedulerEvents>(Binding, engine.Jobs[0].NotificationAddress).CreateChannel();
                events.OnJobFinished(new[] { new FinishedJobInfo(jobId, DateTime.UtcNow, "SeedRouterJob", new JobResult(JobState.Finished, null, output.ToArray())) });
                for (var i = 0; i < 50 && client.GetJobStatus(jobId) == JobStatus.UpToDate; i++)
                {
                    Thread.Sleep(100);
                }

                Assert.Equal(JobStatus.Finished, client.GetJobStatus(jobId));

                // Read as the seed router dialog reads it: the result is cleaned from the store once taken.
                var result = client.GetJobResult(jobId, true);
                Assert.Equal("10.0.0.0", Assert.Single(((SeedRouterJobResult)serializer.ReadObject(result.GetJobResults())).Subnets).SubnetIP);
                Assert.Null(client.GetJobResult(jobId, true));
            });
        }

        [Fact]
        public void TheClientIsGivenTheNewestOfTwoStoredResults()
        {
            var engine = new JobEngineScheduler();
            WithSchedulingService(engine, () =>
            {
                var client = new ChannelFactory<IJobSchedulingService>(Binding, "net.tcp://127.0.0.1:27790/NTM/JobScheduling").CreateChannel();
                var jobId = client.ScheduleJob(new ScheduledJob
                {
                    Job = new JobDescription
                    {
                        TypeName = typeof(SeedRouterJob).AssemblyQualifiedName,
                        JobNamespace = typeof(SeedRouterJob).Namespace,
                        JobDetailConfiguration = "<SeedRouterJobConfiguration />"
                    },
                    State = "SeedRouterJob",
                    IsOneShot = false
                });
                var serializer = new DataContractSerializer(typeof(SeedRouterJobResult));
                var events = new ChannelFactory<IJobSchedulerEvents>(Binding, engine.Jobs[0].NotificationAddress).CreateChannel();

                foreach (var subnet in new[] { "10.0.0.0", "11.0.0.0" })
                {
                    events.OnJobProgress(new[] { new JobProgress(jobId, "SeedRouterJob", "running") });
                    for (var i = 0; i < 50 && client.GetJobStatus(jobId) != JobStatus.InProgress; i++)
                    {
                        Thread.Sleep(100);
                    }

                    var output = new MemoryStream();
                    serializer.WriteObject(output, new SeedRouterJobResult { Subnets = new List<Subnet> { new Subnet(subnet, "255.0.0.0") } });
                    events.OnJobFinished(new[] { new FinishedJobInfo(jobId, DateTime.UtcNow, "SeedRouterJob", new JobResult(JobState.Finished, null, output.ToArray())) });
                    for (var i = 0; i < 50 && client.GetJobStatus(jobId) != JobStatus.Finished; i++)
                    {
                        Thread.Sleep(100);
                    }

                    Assert.Equal(JobStatus.Finished, client.GetJobStatus(jobId));
                    Thread.Sleep(100);
                }

                var result = client.GetJobResult(jobId, false);
                Assert.Equal("11.0.0.0", Assert.Single(((SeedRouterJobResult)serializer.ReadObject(result.GetJobResults())).Subnets).SubnetIP);
            });
        }

        [Fact]
        public void StreamedDataServiceStreamsAFileOfTheMapFilesFolderAndRefusesOneOutsideIt()
        {
            Directory.CreateDirectory("Maps");
            var map = Path.GetFullPath(Path.Combine("Maps", Guid.NewGuid() + ".db"));
            File.WriteAllText(map, "map");
            try
            {
                WithSchedulingService(new JobEngineScheduler(), () =>
                {
                    var client = new ChannelFactory<IStreamedDataService>(Binding, "net.tcp://127.0.0.1:27792/NTM/StreamedData").CreateChannel();
                    Assert.Equal("map", new StreamReader(client.GetStreamedData(Guid.NewGuid(), map)).ReadToEnd());
                    var other = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                    Assert.Throws<FaultException<ValteMex.NTM.JobSchedulingService.Contract.Faults.NTMJobsFault>>(() => client.GetStreamedData(Guid.NewGuid(), other));
                });
            }
            finally
            {
                File.Delete(map);
            }
        }

        [Fact]
        public void AStoredJobsFrequencyIsReadAsTheTickCountItIsStoredAs()
        {
            var engineData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "JobEngine.v2", "Data");
            using (Shared.MachineFileLock.Take(engineData, "jobengine.test.lock"))
            {
                // The store that ScheduledJobHelper reads (the ConnectionString setting), under the lock that
                // WithSchedulingService holds while the service uses the same file.
                var jobId = Guid.NewGuid();
                SQLiteConnection.CreateFile("NTMJobScheduling.test.db");
                try
                {
                    using (var connection = new SQLiteConnection("Data Source=NTMJobScheduling.test.db;Enlist=False"))
                    using (var command = connection.CreateCommand())
                    {
                        connection.Open();
                        command.CommandText = ScheduledJobTable;
                        command.ExecuteNonQuery();
                        command.CommandText = "INSERT INTO ScheduledJob (JobID, NotificationAddress, Job, Frequency) VALUES (@JobID, '', @Job, 5000000)";
                        command.Parameters.AddWithValue("@JobID", jobId);
                        command.Parameters.AddWithValue("@Job", JobDescription.ToXml(new JobDescription { TypeName = typeof(SeedRouterJob).AssemblyQualifiedName }));
                        command.ExecuteNonQuery();
                    }

                    // Half a second in ticks.
                    Assert.Equal(TimeSpan.FromTicks(5000000), new ScheduledJobHelper().GetScheduledJobById(jobId).Frequency);
                }
                finally
                {
                    File.Delete("NTMJobScheduling.test.db");
                }
            }
        }

        /// <summary>
        /// 171's services started by their own start, with the job engine's scheduler for the test and
        /// its (empty) store of scheduled jobs, which the service reads when it starts monitoring.
        /// </summary>
        internal static void WithSchedulingService(JobEngineScheduler engine, Action action)
        {
            var engineData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "JobEngine.v2", "Data");
            using (Shared.MachineFileLock.Take(engineData, "jobengine.test.lock"))
            {
                var engineStore = Path.Combine(engineData, "JobEngine35.db");
                // Enlist=False: the test thread may carry an ambient transaction from an earlier test's WCF calls under Mono.
                SQLiteConnection.CreateFile(engineStore);
                using (var connection = new SQLiteConnection("Data Source=" + engineStore + ";Enlist=False"))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = ScheduledJobTable;
                    command.ExecuteNonQuery();
                }

                var engineHost = new ServiceHost(engine);
                engineHost.AddServiceEndpoint(typeof(IJobEngineScheduler), Binding, "net.tcp://127.0.0.1:27777/JobEngine/Scheduler");
                engineHost.Open();
                var hosts = Program.StartServices();
                try
                {
                    action();
                }
                finally
                {
                    hosts.ForEach(h => h.Abort());
                    engineHost.Abort();
                    File.Delete(engineStore);
                    File.Delete("NTMJobScheduling.test.db");
                }
            }
        }
    }
}
