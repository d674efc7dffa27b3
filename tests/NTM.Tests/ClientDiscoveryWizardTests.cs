using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Windows.Forms;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Security;
using ValteMex.NTM.BusinessLayer.Jobs;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NetworkScan;
using ValteMex.NTM.Client.ServiceReferences;
using ValteMex.NTM.Client.UserControls.IpAddress;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.DAL.Credentials;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.NTM.JobSchedulingService.Contract.Enums;
using ValteMex.NTM.MapModel.DiscoveryNetwork;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Core.Models.Credentials;
using Xunit;

namespace NTM.Tests
{
    /// <summary>
    /// The client's discovery wizard (166): its steps as Next passes through them, and what its
    /// finish does: the job it builds, handed to the job scheduling service (171) through
    /// SchedulingSvcClient, and the discovery profile it saves. The wizard opens over the credential
    /// store's stand-in (stubs/Advapi32); its finish is followed step by step, since
    /// SchedulingSvcClient() asks the Windows service controller, which Mono does not implement: the
    /// client here takes the service's endpoint as its other constructors do.
    /// </summary>
    [Collection(SnmpdOnAgentPort.Collection)]
    public class ClientDiscoveryWizardTests : IClassFixture<SnmpdOnAgentPort>
    {
        [Fact]
        public void WizardOpensOnTheStoredCredentialsAndRefusesAnEmptyRange()
        {
            // A shared SNMP credential saved as the wizard's add dialog saves it, into the credential
            // store (204, through the Advapi32 stand-in).
            var store = new CredentialsManagerBuilder().Build(new SharedCredsAccessorsFactory());
            var stored = new SnmpCredentialsV2 { Name = "lab", Community = "public" };
            store.StoreCredentials(new List<ValteMex.Orion.Core.SharedCredentials.Credential> { stored });
            try
            {
                ClientReportsExportTests.OnOwnThread(() =>
                {
                    // As the main window's New Network Discovery menu opens it.
                    using (var form = new NetworkDiscoveryScanForm())
                    {
                        form.Show();
                        Application.DoEvents();
                        var steps = form.Controls.Find("Panel2", true).Single();
                        var next = (Button)form.Controls.Find("nextBt", true).Single();
                        // The first step lists the stored credentials by name.
                        Assert.Contains(Descendants(steps).OfType<DataGridView>().SelectMany(g => g.Rows.Cast<DataGridViewRow>()), row => (string)row.Cells[1].Value == "lab");
                        // Next through the credential steps to the network step.
                        for (var step = 0; step < 3 && !(steps.Controls[0] is NetworkSelectionScene); step++)
                            next.PerformClick();
                        Assert.IsType<NetworkSelectionScene>(steps.Controls[0]);

                        // Next stays disabled on an empty range and is enabled once a range is given.
                        Assert.False(next.Enabled);
                        ((IpRangeEx)steps.Controls.Find("ipRange", true).Single()).FillIpRange("127.0.0.1", "127.0.0.1");
                        Assert.True(next.Enabled);
                    }
                });
            }
            finally
            {
                store.DeleteCredential<SnmpCredentialsV2>(stored.ID.Value);
            }
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var descendant in Descendants(child))
                    yield return descendant;
            }
        }

        [Fact]
        public void NetworkStepRefusesAnUnreadableNodeLineAndNamesIt()
        {
            var scene = new NetworkSelectionScene();
            scene.InitScene(new DiscoverySettingsWizardAdapter());

            ((TextBox)scene.Controls.Find("ipAddressesTb", true).Single()).Text = "127.0.0.1\r\nnot a node!\r\nrouter-1";

            Assert.False(scene.ValidateScene());
            // The first unreadable line's number, and no others.
            Assert.Contains(scene.Controls.Find("lblValidationMessage", true), label => label.Text == "2 ");
        }

        [Fact]
        public void DiscoveryTheWizardFinishesIsScheduledByTheClientAndTheEngineFindsTheAgent()
        {
            // The wizard as a user fills it: an SNMP community through the first step's add dialog, a
            // range, and one address not to scan (Next from the network step sets an empty do-not-scan
            // box's Lines to null, which Mono's TextBoxBase does not take), then Next to the summary
            // with the later steps' defaults (one discovery, run now).
            DiscoverySettingsWizardAdapter settings = null;
            ClientReportsExportTests.OnOwnThread(() =>
            {
                using (var form = new NetworkDiscoveryScanForm())
                using (var dialogTimer = new Timer { Interval = 100 })
                {
                    form.Show();
                    Application.DoEvents();
                    var steps = form.Controls.Find("Panel2", true).Single();
                    var next = (Button)form.Controls.Find("nextBt", true).Single();
                    dialogTimer.Tick += (sender, args) =>
                    {
                        var dialog = Application.OpenForms.OfType<AddEditCredential>().SingleOrDefault();
                        if (dialog == null)
                            return;
                        dialogTimer.Stop();
                        ((TextBox)dialog.Controls.Find("nameTextBox", true).Single()).Text = "lab";
                        ((TextBox)dialog.Controls.Find("comunityTb", true).Single()).Text = "public";
                        ((Button)dialog.Controls.Find("saveButton", true).Single()).PerformClick();
                        if (dialog.DialogResult != DialogResult.OK)
                            dialog.Close();
                    };
                    dialogTimer.Start();
                    // The step's add button, the one of its buttons that is not an arrow or an edit or remove button.
                    Descendants(steps).OfType<Button>().First(b => !new[] { ">>", "<<", "\u25B2", "\u25BC", "...", "X" }.Contains(b.Text)).PerformClick();
                    for (var step = 0; step < 6 && !(steps.Controls[0] is SummaryScene); step++)
                    {
                        if (steps.Controls[0] is NetworkSelectionScene network)
                        {
                            ((IpRangeEx)network.Controls.Find("ipRange", true).Single()).FillIpRange("127.0.0.1", "127.0.0.1");
                            network.Controls.Find("doNotScanIPs", true).Single().Text = "127.0.0.9";
                        }
                        next.PerformClick();
                    }
                    Assert.IsType<SummaryScene>(steps.Controls[0]);
                    settings = form.DiscoveredSettings;
                }
            });
            Assert.Equal("public", Assert.IsType<SnmpCredentialsV2>(Assert.Single(settings.JobConfiguration.ValidCredentials)).Community);
            Assert.Equal(new[] { "127.0.0.1" }, settings.JobConfiguration.IPRanges.Select(r => r.Start));
            Assert.Equal(Frequency.Once, settings.Frequency);
            Assert.True(settings.RunNow);

            // The job as the wizard's finish (Save) builds it for a one-time discovery run now, with
            // the calculation settings that ship (Save reads them from the Configs folder).
            var discovery = new FullTopologyJobConfiguration
            {
                DiscoveryPhaseConfiguration = settings.JobConfiguration,
                TopologyCalculationSettings = CalculationConfiguration.FromConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Calculation.cfg"))
            };
            // The profile keeps the configuration as it stands before the credentials are taken out.
            var profileConfiguration = discovery.ToXmlString();
            var credentials = discovery.ExtractCredentials();
            var scheduledJob = new ScheduledJob
            {
                State = "FullTopologyJob",
                IsOneShot = settings.Frequency == Frequency.Once,
                Job = new JobDescription
                {
                    TypeName = typeof(FullTopologyJob).AssemblyQualifiedName,
                    JobNamespace = typeof(FullTopologyJob).Namespace,
                    JobDetailConfiguration = discovery.ToXmlString(),
                    ResultTTL = TimeSpan.FromMinutes(30),
                    TargetNode = new HostAddress("127.0.0.1", AddressType.IPV4)
                }
            };

            var engine = new JobEngineScheduler();
            var jobId = Guid.Empty;
            JobSchedulingServiceTests.WithSchedulingService(engine, () =>
            {
                using (var proxy = new SchedulingSvcClient(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://127.0.0.1:27790/NTM/JobScheduling")))
                {
                    scheduledJob.Job.Credential = new Credential(credentials, CryptographyHelper.GetRSA(proxy.GetPublicKey()));
                    jobId = proxy.ScheduleJob(scheduledJob);
                    Assert.Equal(JobStatus.UpToDate, proxy.GetJobStatus(jobId));
                }
            });
            // The new profile is saved under the job's id (SaveUpdateProfile), here into a map of the
            // test's. On a thread of its own: under Mono, opening a WCF channel or host leaves an active
            // ambient transaction on the opening thread, which SQLite enlists in (seen; Save, which
            // opens the client on the thread that then saves the profile, meets it too).
            var mapPath = Path.Combine(Path.GetTempPath(), "ntm-wizard-" + Guid.NewGuid().ToString("N") + ".ntm");
            try
            {
                JobProfile profile = null;
                ClientReportsExportTests.OnOwnThread(() =>
                {
                    DiscoveryProfileHelper.SaveDiscoveryProfile(jobId, settings, profileConfiguration, ref mapPath);
                    profile = DiscoveryProfileHelper.GetProfile(mapPath);
                });
                Assert.Equal(jobId, profile.Id);
            }
            finally
            {
                File.Delete(mapPath);
            }

            // The engine's part: it opens the credential with its private key and runs the job.
            var received = Assert.Single(engine.Jobs).Job;
            Assert.DoesNotContain("public", received.JobDetailConfiguration);
            XmlEncryptionHelper.RSADecrypt(received.Credential.Data, "rsaKey", engine.Key);
            var host = new FullTopologyJobTests.RecordingJobHost(received);
            Directory.CreateDirectory("Maps");
            // On a thread of its own, as the engine runs a job.
            ClientReportsExportTests.OnOwnThread(() => new FullTopologyJob().Execute((IJobExecutionHost)host));

            Assert.Equal("DiscoveryJobOutStream", host.Streams[0].Item1);
            var result = (FullTopologyJobResult)new DataContractSerializer(typeof(FullTopologyJobResult)).ReadObject(new MemoryStream(host.Streams[0].Item2.ToArray()));
            try
            {
                using (var map = new SQLiteConnectionProvider(result.FullPath, () => null))
                {
                    var factory = new DirectDataAccessorsFactory();
                    factory.Initialize(new DefaultStorage(map));
                    Assert.Equal("127.0.0.1", Assert.Single(factory.GetDataAccessor<IDiscoveredNodesDataAccessor>().GetAllNodes()).IPAddress.ToString());
                }
            }
            finally
            {
                File.Delete(result.FullPath);
            }
        }

        [Fact]
        public void DailyDiscoveryIsScheduledWithItsCronAndRunNowAsksTheEngineToRunItAtOnce()
        {
            var scene = new SchedulingScene();
            var settings = new DiscoverySettingsWizardAdapter();
            scene.InitScene(settings);
            ((ComboBox)scene.Controls.Find("frequencyComBox", true).Single()).SelectedIndex = (int)Frequency.Daily;
            var time = (ComboBox)scene.Controls.Find("dailyTimeComBox", true).Single();
            time.SelectedIndex = 6;
            settings = (DiscoverySettingsWizardAdapter)scene.FillData(settings);
            // The step's 03:00 local time, written as the engine's cron in UTC.
            var utc = DateTime.Today.AddHours(3).ToUniversalTime();
            Assert.Equal($"{utc.Minute} {utc.Hour} * * *", settings.CronExpression);
            Assert.True(settings.RunNow);

            // A recurring job as the wizard's finish builds it; ScheduleJobInternal schedules it and
            // then asks for the run now by updating it.
            var scheduledJob = new ScheduledJob
            {
                State = "FullTopologyJob",
                Frequency = settings.FrequencyTime,
                CronExpression = settings.CronExpression,
                IsOneShot = false,
                Job = new JobDescription
                {
                    TypeName = typeof(FullTopologyJob).AssemblyQualifiedName,
                    JobNamespace = typeof(FullTopologyJob).Namespace,
                    JobDetailConfiguration = new FullTopologyJobConfiguration { DiscoveryPhaseConfiguration = settings.JobConfiguration }.ToXmlString()
                }
            };
            var engine = new JobEngineScheduler();
            JobSchedulingServiceTests.WithSchedulingService(engine, () =>
            {
                using (var proxy = new SchedulingSvcClient(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://127.0.0.1:27790/NTM/JobScheduling")))
                {
                    var jobId = proxy.ScheduleJob(scheduledJob);
                    proxy.UpdateJob(jobId, scheduledJob, settings.RunNow);

                    Assert.Equal(JobStatus.Pending, proxy.GetJobStatus(jobId));
                    Assert.Equal(new[] { Tuple.Create(jobId, true) }, engine.Updated);
                }
            });
            var scheduled = Assert.Single(engine.Jobs);
            Assert.Equal(settings.CronExpression, scheduled.CronExpression);
            Assert.False(scheduled.IsOneShot);
        }
    }
}
