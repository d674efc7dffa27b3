/*
 * Runs a multi-step network discovery wizard: a WorkflowController supplies the ordered scenes,
 * the form lists them as step labels in panDiscoverySteps and hosts the active scene in Panel2.
 * Every move between steps (Next, Back or a step link) first calls FillData on the active scene,
 * so DiscoveredSettings gathers each scene's input, and then calls InitScene on the scene being
 * shown. Step links are clickable when an existing profile is being edited, or once the summary
 * scene has been reached, and _currentNotValidBaseScene decides how far along the steps those
 * links stay enabled. The Discover button calls Save, which builds a full topology job, schedules
 * or updates it through SchedulingSvcClient, stores the profile, merging filters and map password,
 * and closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ValteMex.JobEngine;
using ValteMex.NTM.BusinessLayer.Jobs;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.ServiceReferences;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.DAL.Credentials;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.DiscoveryNetwork;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using Frequency = ValteMex.NTM.MapModel.DiscoveryNetwork.Frequency;
using DiscoverySavingMode = ValteMex.NTM.Common.Enums.Merging.DiscoverySavingMode;
using ValteMex.NTM.MapModel.DAL;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Orion.Pollers.Framework.WMI;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.Roles.VoIP;
using ValteMex.Orion.Pollers.Framework.ICMP;
using ValteMex.NTM.Pollers.Planning;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.Orion.Common;
using ValteMex.Net.ApplicationImprovementProgramLibrary;
using ValteMex.NTM.Topology.Calculation.Models;

namespace ValteMex.NTM.Client.NetworkScan
{
    internal class NetworkDiscoveryScanForm : Form
    {
        /// <summary>
        /// Owns the scene list and the current-scene position. Navigation code moves it with
        /// SetCurrentScene, GetNextScene or GetPreviousScene, and the step labels and the Panel2
        /// content must be kept in step with that position.
        /// </summary>
        private WorkflowController controller;

        /// <summary>
        /// Wizard state shared by all scenes. It is replaced by the return value of each FillData
        /// call and passed to every InitScene, so a scene sees what earlier scenes filled in.
        /// </summary>
        internal DiscoverySettingsWizardAdapter DiscoveredSettings { get; set; }

        /// <summary>
        /// This flag and the next are set by SaveUpdateProfile when an edited profile's saving mode
        /// switches to or from Automatically. Save reads them after the profile update to add a
        /// history record or to fetch the job result.
        /// </summary>
        private bool isChangedToAutoMerge;
        private bool isChangedFromAutoMerge;
        /// <summary>
        /// Marker text that SetDefaultConfigurations looks for in credential descriptions to
        /// preselect credentials.
        /// </summary>
        private const string AutomaticallyUsedCredential = "AutomaticallyUsedCredential";
        /// <summary>
        /// Written by the WaitDialog action in ShowCancelDialog, which closes its dialog through
        /// Invoke, and read by Save once ShowDialog returns. It is marked volatile because of that
        /// hand-off.
        /// </summary>
        private volatile bool isCancelFailed;
        /// <summary>
        /// Used as the X of every step label and as the starting Y offset in AddScenesList.
        /// </summary>
        private const int LabelPositionX = 20;
        /// <summary>
        /// The first invalid scene at or after the active one. EnableLinkLabelsAfterScene stops
        /// when it reaches this scene, so links past an invalid step stay disabled.
        /// </summary>
        private BaseScene _currentNotValidBaseScene;
        /// <summary>
        /// Set from the constructor argument and used once, on the first Activated event.
        /// </summary>
        private bool findMoreNodesMessage;
        /// <summary>
        /// Set by NextBtClick around its LinkBtnOnClick call because NextBtClick has already called
        /// FillData. This keeps the active scene's data from being filled a second time.
        /// </summary>
        private bool dontFillData;

        /// <summary>
        /// The job id returned by ScheduleJob, or ProfileId when a profile is edited.
        /// SaveUpdateProfile uses it as the profile key. For a new one-time profile that is not run
        /// now, nothing assigns it before the profile is saved.
        /// </summary>
        internal Guid JobGuid { get; private set; }
        /// <summary>
        /// Path of the map database. For a new profile it comes back from SaveDiscoveryProfile. It
        /// is used for the SQLite connections and as the key into CredentialsCache.
        /// </summary>
        internal string ClientMapPath { get; set; }

        /// <summary>
        /// Set to true by SetWizardButtons once the last scene becomes current.
        /// </summary>
        internal bool SaveButtonEnabled { get; set; }

        /// <summary>
        /// Chains to the main constructor with a new adapter. It then adds a default name and the
        /// automatically used credentials to that adapter's job configuration.
        /// </summary>
        public NetworkDiscoveryScanForm() : this(new DiscoverySettingsWizardAdapter(), false)
        {
            SetDefaultConfigurations(DiscoveredSettings.JobConfiguration);
        }

        /// <summary>
        /// The controller creates and initialises the scenes before the settings are examined. The
        /// `as` cast turns an argument that is not a DiscoverySettingsWizardAdapter into null,
        /// which is then replaced by a defaulted adapter.
        /// </summary>
        public NetworkDiscoveryScanForm(IInitDataForScene selectedDiscoverySettings, bool findMoreNodes = false)
        {
            InitializeComponent();
            controller = new WorkflowController();
            controller.InitScenes();
            DiscoveredSettings = selectedDiscoverySettings as DiscoverySettingsWizardAdapter;
            // With a non-empty ProfileId, every scene is initialised from the stored settings up
            // front and the steps become clickable links. Otherwise the steps are plain labels
            // until the summary is reached.
            if (DiscoveredSettings != null && DiscoveredSettings.ProfileId != Guid.Empty)
            {
                AddScenesList<LinkLabel>();
                controller.Scenes.ToList().ForEach(s=>s.InitScene(DiscoveredSettings));
            }
            else
            {
                if (DiscoveredSettings == null)
                {
                    DiscoveredSettings = new DiscoverySettingsWizardAdapter();
                    SetDefaultConfigurations(DiscoveredSettings.JobConfiguration);
                }
                AddScenesList<Label>();
            }
            // The jump to network selection and the message for this case run on the first
            // Activated event, after the form is shown.
            findMoreNodesMessage = findMoreNodes;
        }

        /// <summary>
        /// Adds one step control per scene, sorted by Order and stacked 21 pixels apart from
        /// (20,20); for example, the third step sits at Y = 20 + 2 * 21 = 62. T chooses between
        /// plain labels and clickable links. Each control is named by StepName, and Controls.Find
        /// lookups elsewhere depend on that name.
        /// </summary>
        private void AddScenesList<T>() where T : Label, new()
        {
            var scenesInfo = controller.Scenes.Select(t => new { Title = t.SceneTitle, t.StepName, t.Order }).OrderBy(t => t.Order);
            Point tmpOffset = new Point(LabelPositionX, LabelPositionX);
            foreach (var sceneInfo in scenesInfo)
            {
                T control = new T
                {
                    Name = sceneInfo.StepName,
                    Text = sceneInfo.Title,
                    Location = tmpOffset,
                    AutoSize = true,
                    Font = new Font("Microsoft Sans Serif", 8.5f),
                    MinimumSize = new Size(panDiscoverySteps.Width - 15, 22),
                    ForeColor = Color.Black
                };
                // Only links get the click handler. Their active and disabled colours are black,
                // the same as ForeColor.
                var labelLink = control as LinkLabel;
                if (labelLink != null)
                {
                    labelLink.ActiveLinkColor = Color.Black;
                    labelLink.DisabledLinkColor = Color.Black;
                    labelLink.LinkColor = Color.FromArgb(3368601);
                    control.Click += LinkBtnOnClick;
                }
                panDiscoverySteps.Controls.Add(control);
                tmpOffset.Y += 21;
            }
        }

        /// <summary>
        /// Returns the scenes that follow the one with the same StepName, in controller list order
        /// rather than by Order. The result is empty when no scene matches or the match is the last
        /// scene.
        /// </summary>
        private List<BaseScene> GetScenesAfter(BaseScene scene)
        {
            List<BaseScene> scenes = new List<BaseScene>();
            bool isCurrent = false;
            foreach (var tmp in controller.Scenes)
            {
                if (isCurrent)
                {
                    scenes.Add(tmp);
                    continue;
                }
                if (tmp.StepName == scene.StepName)
                {
                    isCurrent = true;
                }
            }
            return scenes;
        }

        /// <summary>
        /// Returns the first scene after currentScene whose IsValid is false, or null when every
        /// later scene is valid.
        /// </summary>
        private BaseScene TryToFindNotValidScene(BaseScene currentScene)
        {
            foreach (var tmp in GetScenesAfter(currentScene))
            {
                if (!tmp.IsValid)
                {
                    return tmp;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the enabled state of the links for the scenes after the given one. It stops before
        /// _currentNotValidBaseScene, skips steps that have no LinkLabel and only writes Enabled
        /// when the value differs.
        /// </summary>
        private void EnableLinkLabelsAfterScene(BaseScene scene, bool isEnabled)
        {
            foreach (var tmp in GetScenesAfter(scene))
            {
                if (_currentNotValidBaseScene != null && _currentNotValidBaseScene.StepName == tmp.StepName)
                {
                    break;
                }
                LinkLabel label = TryToGetLinkLabelForStep(tmp);
                if (label != null && label.Enabled != isEnabled)
                {
                    label.Enabled = isEnabled;
                }
            }
        }

        /// <summary>
        /// When enabling, it looks for the first invalid scene after the given one. If there is
        /// none, every later link is enabled. Otherwise only that invalid scene's link is enabled
        /// and all links after it are disabled, while links between the two keep their state. When
        /// disabling, the given scene becomes the blocking scene and every link after it is
        /// disabled.
        /// </summary>
        private void EnableLinkLabelScene(BaseScene scene, bool isEnabled)
        {
            if (isEnabled)
            {
                _currentNotValidBaseScene = TryToFindNotValidScene(scene);
                if (_currentNotValidBaseScene == null)
                {
                    EnableLinkLabelsAfterScene(scene, isEnabled);
                }
                else
                {
                    TryToGetLinkLabelForStep(_currentNotValidBaseScene).Enabled = isEnabled;
                    EnableLinkLabelsAfterScene(_currentNotValidBaseScene, false);
                }
            }
            else
            {
                _currentNotValidBaseScene = scene;
                EnableLinkLabelsAfterScene(scene, isEnabled);
            }
        }

        /// <summary>
        /// Called from SetActivePage with the newly active step's control, and it does nothing for
        /// plain labels. A blocking scene other than the active one is recomputed starting from the
        /// active scene. If the active scene is itself the blocker, its link is disabled. With no
        /// blocker, the active link is disabled and every later link is enabled. With a blocker,
        /// every link after the blocker is disabled.
        /// </summary>
        private void ValidateLinkLabels(LinkLabel currentActivelinkLabel, BaseScene currentActiveScene)
        {
            if (currentActivelinkLabel == null)
            {
                return;
            }
            if (_currentNotValidBaseScene != null)
            {
                if (_currentNotValidBaseScene.StepName != currentActiveScene.StepName)
                {
                    _currentNotValidBaseScene = TryToFindNotValidScene(currentActiveScene);
                }
                else
                {
                    currentActivelinkLabel.Enabled = false;
                }
            }
            if (_currentNotValidBaseScene == null)
            {
                currentActivelinkLabel.Enabled = false;
                EnableLinkLabelsAfterScene(currentActiveScene, true);
            }
            else
            {
                EnableLinkLabelsAfterScene(_currentNotValidBaseScene, false);
            }
        }

        /// <summary>
        /// Handles clicks on step links, and Back and Next also call it with the neighbouring
        /// step's link. First the first disabled link is re-enabled (normally the step being left)
        /// and the clicked link is disabled.
        /// </summary>
        private void LinkBtnOnClick(object sender, EventArgs eventArgs)
        {
            var linkLab = sender as LinkLabel;
            if (linkLab == null)
            {
                return;
            }
            var baseScene = controller.Scenes.FirstOrDefault( s => s.StepName.Equals(linkLab.Name));
            if (baseScene == null)
            {
                return;
            }

            var enabledLinkLab = panDiscoverySteps.Controls.OfType<LinkLabel>().FirstOrDefault(l => !l.Enabled);
            if (enabledLinkLab != null)
            {
                enabledLinkLab.Enabled = true;
            }
            linkLab.Enabled = false;


            // Only the scenes before the target are checked. For example, clicking scene 3 while
            // scene 1 is invalid shows scene 1 instead.
            int firstNotValid = -1;
            for (int i = 0; i < controller.Scenes.IndexOf(baseScene); i++)
            {
                if (!controller.Scenes[i].IsValid)
                {
                    firstNotValid = i;
                    break;
                }
            }

            BaseScene sceneToSet = firstNotValid == -1 ? baseScene : controller.Scenes[firstNotValid];            
            BaseScene currentActiveScene = controller.GetCurrentScene();
            

            // If the chosen scene is already current, it returns at this point, after the link
            // toggles above have already run.
            if (currentActiveScene.Equals(sceneToSet))
            {
                return;
            }
            if (!dontFillData)
            {
                // Captures the input of the step being left unless the caller has already done so.
                DiscoveredSettings = (DiscoverySettingsWizardAdapter)currentActiveScene.FillData(DiscoveredSettings);
            }
            // The controller position is moved before SetActivePage and SetWizardButtons so that
            // GetCurrentScene, IsCurrentFirst and IsCurrentLast describe the new step.
            controller.SetCurrentScene(controller.Scenes.IndexOf(sceneToSet));
            SetActivePage(sceneToSet);
            SetWizardButtons();        
        }

        private void NetworkDiscoveryScanLoad(object sender, EventArgs e)
        {
            // All scenes are sized before the first one is shown. The scene that GetNextScene
            // returns becomes the first page.
            if (controller.Scenes.Count != 0)
            {
                ResizeToFit();
                SetActivePage(controller.GetNextScene());
            }

            SetWizardButtons();

            // Gives the Next button the initial focus.
            this.nextBt.Select();
        }

        private LinkLabel TryToGetLinkLabelForStep(BaseScene baseScene)
        {
            // Returns null for a null scene, and also when the step control is a plain Label,
            // because the `as` cast fails.
            return baseScene == null ? null : panDiscoverySteps.Controls.Find(baseScene.StepName, true).FirstOrDefault() as LinkLabel;
        }
        /// <summary>
        /// The first time the summary scene is reached in a plain-label wizard, the steps are
        /// rebuilt as links so that any step can be reopened, and the summary's own link is
        /// disabled. Nothing happens once links exist.
        /// </summary>
        private void CheckIfActivePageIsSummary(BaseScene baseScene)
        {
            if (!(baseScene is SummaryScene) || panDiscoverySteps.Controls.OfType<LinkLabel>().FirstOrDefault() != null)
            {
                return;
            }
            panDiscoverySteps.Controls.Clear();
            AddScenesList<LinkLabel>();
            TryToGetLinkLabelForStep(baseScene).Enabled = false;
        }

        /// <summary>
        /// Steps run in this order: possibly rebuild the step list, reset every step to regular
        /// font, make the active step bold, update link states, set the header texts, initialise
        /// the scene and place it in Panel2. A step control named after the scene's StepName must
        /// exist, because First throws otherwise.
        /// </summary>
        private void SetActivePage(BaseScene baseScene)
        {
            CheckIfActivePageIsSummary(baseScene);
            foreach (var control in panDiscoverySteps.Controls)
            {
                var controlAsLabel = control as Label;
                if (controlAsLabel != null)
                {
                    controlAsLabel.Location = new Point(LabelPositionX, controlAsLabel.Location.Y);
                    controlAsLabel.Font = new Font(controlAsLabel.Font, FontStyle.Regular);
                }
            }


            String stepName = baseScene.StepName;
            Control currentSelected = panDiscoverySteps.Controls.Find(stepName, true).First();

            Font boldFont = new Font(currentSelected.Font, FontStyle.Bold);
            currentSelected.Font = boldFont;
            currentSelected.Location = new Point(LabelPositionX, currentSelected.Location.Y);
            ValidateLinkLabels(currentSelected as LinkLabel, baseScene);

            headerTitleLab.Text = baseScene.HeaderTittle;
            headerText1Lab.Text = baseScene.HeaderText;
            if (baseScene is SummaryScene)
            {
                (baseScene as SummaryScene).BuildSummary(controller.Scenes.Where(x => x is ISummarySupportable).Cast<ISummarySupportable>(), DiscoveredSettings);
                baseScene.InitScene(DiscoveredSettings);
            }
            else
            {
                baseScene.InitScene(DiscoveredSettings);
            }

            // The first page shown is added directly. Later pages replace the BaseScene currently
            // hosted in Panel2 and are docked to fill it.
            if (Panel2.Controls.Count == 0)
            {
                Panel2.Controls.Add(baseScene);
                baseScene.Dock = DockStyle.Fill;
            }
            else
            {
                foreach (var control in Panel2.Controls)
                {
                    var activeTmpPage = control as BaseScene;
                    if (activeTmpPage != null)
                    {
                        Control toDelete = Panel2.Controls.Find(activeTmpPage.Name, true).First();
                        Panel2.Controls.Remove(toDelete);
                        Panel2.Controls.Add(baseScene);
                        baseScene.Dock = DockStyle.Fill;
                    }
                }
            }
            // Sets the helper panel's width to zero and keeps its height.
            headerFormatHelperPanel.Size = new Size(0, headerFormatHelperPanel.Size.Height);
        }

        /// <summary>
        /// Saves the active scene's input without checking IsValid, so going back is never blocked.
        /// When the previous step is a link, it goes through LinkBtnOnClick so that link states
        /// stay consistent.
        /// </summary>
        private void BackBtClick(object sender, EventArgs e)
        {
            var activeBaseScene = Panel2.Controls.OfType<BaseScene>().First();           
            DiscoveredSettings = (DiscoverySettingsWizardAdapter)activeBaseScene.FillData(DiscoveredSettings);
            
            LinkLabel label = TryToGetLinkLabelForStep(controller.PreviousScene);
            if (label == null)
            {
                SetActivePage(controller.GetPreviousScene());
                SetWizardButtons();
            }
            else
            {
                LinkBtnOnClick(label, null);
            }
        }

        private void NextBtClick(object sender, EventArgs e)
        {
            var activeBaseScene = Panel2.Controls.OfType<BaseScene>().First();
            // Going forward is blocked while the active scene is invalid.
            if (!activeBaseScene.IsValid)
            {
                return;
            }
            
            DiscoveredSettings = (DiscoverySettingsWizardAdapter)activeBaseScene.FillData(DiscoveredSettings);
            LinkLabel label = TryToGetLinkLabelForStep(controller.NextScene);
            if (label == null)
            {
                SetActivePage(controller.GetNextScene());
                SetWizardButtons();
            }
            else
            {
                dontFillData = true;
                LinkBtnOnClick(label, null);
                dontFillData = false;
            }
        }

        private void Save(bool runNow) //use this function only for saving data on button click, for all other cases use SaveUpdateProfile
        {
            // A validation failure sets DialogResult to None, so discoverButton's DialogResult.OK
            // does not close the form.
            var activeBaseScene = Panel2.Controls.OfType<BaseScene>().First();
            if (!activeBaseScene.IsValid)
            {
                this.DialogResult = DialogResult.None;
                return;
            }

            DiscoveredSettings = (DiscoverySettingsWizardAdapter)activeBaseScene.FillData(DiscoveredSettings);
            DiscoveredSettings.RunNow = runNow;
            DiscoveredSettings.DateModified = DateTime.Now;
            // A one-time discovery is always stored with Manually as its saving mode; for example,
            // Once with Automatically is saved as Manually. Recurring schedules keep the chosen
            // mode.
            DiscoveredSettings.JobConfiguration.DiscoverySavingMode =
                (DiscoveredSettings.Frequency != Frequency.Once) ? DiscoveredSettings.JobConfiguration.DiscoverySavingMode : (int)DiscoverySavingMode.Manually;
            // The job bundles the discovery settings, polling global settings for SNMP, WMI, UDP
            // and ICMP, the node and interface polling planners, and calculation and logging
            // settings loaded from their config files.
            var discovery = new FullTopologyJobConfiguration
            {
                DiscoveryPhaseConfiguration = DiscoveredSettings.JobConfiguration,
                PollingGlobalSettings = new PollingConfiguration
                {
                    GlobalSettings = new List<ValteMex.Orion.Pollers.Framework.GlobalSettingsBase>
                    {
                                new SnmpGlobalSettings
                                {
                                    // Each polling value is read from application configuration
                                    // under its key and parsed with the given parser.
                                    MaxReplies = ConfigReader.ReadConfiguration("NtmMaxSnmpReplies", Int32.Parse, 5),
                                    RequestRetries = ConfigReader.ReadConfiguration("NtmSnmpRetries", Int32.Parse, 0),
                                    RequestTimeout = ConfigReader.ReadConfiguration("NtmSnmpTimeout", Int32.Parse, 3000)
                                },
                                new WmiGlobalSettings
                                {
                                    WmiRetries = ConfigReader.ReadConfiguration("NtmWmiRetries", Int32.Parse, 3),
                                    WmiRetryInterval = ConfigReader.ReadConfiguration("NtmWmiRetryInterval", Int32.Parse, 1000),
                                    WmiAutoCorrectRDNSInconsistency = ConfigReader.ReadConfiguration("NtmWMI_AutoCorrectRDNSInconsistency", Boolean.Parse, false),
                                },
                                new UdpGlobalSettings
                                {
                                    ClientTimeout = ConfigReader.ReadConfiguration("NtmUDPClientTimeout", Int32.Parse, 3000),
                                    ListenerPort = ConfigReader.ReadConfiguration("NtmUDPListenerPort", Int32.Parse, 53945),
                                    PacketsToSend = ConfigReader.ReadConfiguration("NtmUDPPacketsToSend", Int32.Parse, 3)
                                },
                                new IcmpGlobalSettings
                                {
                                    Timeout = ConfigReader.ReadConfiguration("NtmICMPTimeout", Int32.Parse, 5000)
                                }
                    },
                    PollingPlanners = new List<string>
                    {
                                KnownPollingPlanners.NodePollingPlanner,
                                KnownPollingPlanners.InterfacePollingPlanner
                    }
                },
                TopologyCalculationSettings = CalculationConfiguration.FromConfig(ConfigsLocationHolder.CalculationConfigPath),
                TopologyLoggingConfiguration = TopologyLoggingConfiguration.FromConfig(ConfigsLocationHolder.TopologyLogginConfigPath)
            };
            // Makes sure a bridge data loader entry exists. Its Value is then set to IncludeBridge
            // in invariant form, "True" or "False".
            if (discovery.TopologyCalculationSettings.DataProviderConfig.All(p => p.Key != KnownDataLoaders.BridgeDataLoader))
            {
                discovery.TopologyCalculationSettings.DataProviderConfig.Add(new ProviderConfig
                                                                             {
                                                                                     Key = KnownDataLoaders.BridgeDataLoader
                                                                             });
            }
            discovery.TopologyCalculationSettings.DataProviderConfig.First(p => p.Key == KnownDataLoaders.BridgeDataLoader)
                .Value = DiscoveredSettings.IncludeBridge.ToString(CultureInfo.InvariantCulture);

            // Usage statistics are recorded before the job is scheduled.
            WriteStats();

            // The profile XML in builder is serialised before ExtractCredentials is called.
            // JobDetailConfiguration below is serialised after that call.
            StringBuilder builder = new StringBuilder(discovery.ToXmlString());
            NTMJobCredential credentials = discovery.ExtractCredentials();
            // The map password is looked up by ClientMapPath, or by the default credential name
            // when no map path is set yet, as for a new profile.
            credentials.Password = CredentialsCache.Instance.GetMapPassword(string.IsNullOrEmpty(ClientMapPath) ? CredentialsCache.DefaultCredName : ClientMapPath);
            // The job runs on the local host, its result is kept for 30 minutes, it has a zero
            // Timeout, and whether it uses a 64-bit worker comes from configuration.
            var description = new JobDescription
            {
                TypeName = typeof(FullTopologyJob).AssemblyQualifiedName,
                JobNamespace = typeof(FullTopologyJob).Namespace,
                JobDetailConfiguration = discovery.ToXmlString(),
                ResultTTL = TimeSpan.FromMinutes(30),
                Timeout = TimeSpan.Zero,
                TargetNode = new HostAddress("127.0.0.1", AddressType.IPV4),
                Use64Bit = ConfigReader.ReadConfiguration("AlwaysUseSWJobEngineWorker2x64", Boolean.Parse, true)
            };

            // A one-time run is one-shot, keeps its initial wait and has no cron expression. A
            // recurring run starts with zero wait and uses the cron expression.
            var scheduledJob = new ScheduledJob
            {
                InitialWait = DiscoveredSettings.Frequency == Frequency.Once ? DiscoveredSettings.InitialWait : TimeSpan.Zero,
                State = "FullTopologyJob",
                Frequency = DiscoveredSettings.FrequencyTime,
                CronExpression = (DiscoveredSettings.Frequency != Frequency.Once && DiscoveredSettings.Frequency != Frequency.Once) ? DiscoveredSettings.CronExpression : null,
                Job = description,
                IsOneShot = DiscoveredSettings.Frequency == Frequency.Once
            };
            using (var proxy = new SchedulingSvcClient())
            {
                // The job credential is built with an RSA instance made from the public key that
                // the scheduling service returns.
                scheduledJob.Job.Credential = new ValteMex.JobEngine.Credential(credentials, CryptographyHelper.GetRSA(proxy.GetPublicKey()));
                // New profile: the job is scheduled and the profile is saved as new. A single map
                // filter entry gets its name from a resource string.
                if (DiscoveredSettings.ProfileId.Equals(Guid.Empty))
                {
                    ScheduleJobInternal(proxy, scheduledJob, builder, true);
                    if (DiscoveredSettings.MapsWithFilter != null && DiscoveredSettings.MapsWithFilter.Count == 1)
                    {
                        DiscoveredSettings.MapsWithFilter[0].Name = Resources.LSGUICODE_MG0_5;
                    }
                }
                else
                {
                    // Edited profile: the profile id is the job id, and the map's credentials are
                    // synchronised into the map database first.
                    JobGuid = DiscoveredSettings.ProfileId;
                    using (var provider = new SQLiteConnectionProvider(ClientMapPath, null, () => CredentialsCache.Instance.GetMapPassword(ClientMapPath)))
                    {
                        DiscoveryProfileHelper.SyncMapCredentials(credentials.Credentials, provider);
                    }
                    // A one-time profile that is not run now only removes its scheduled job and
                    // updates the stored profile.
                    if (DiscoveredSettings.Frequency == Frequency.Once && !DiscoveredSettings.RunNow)
                    {
                        proxy.RemoveJobs(new[] { DiscoveredSettings.ProfileId });
                        SaveUpdateProfile(false, builder);
                    }
                    else if (proxy.GetJobStatus(JobGuid) != ValteMex.NTM.JobSchedulingService.Contract.Enums.JobStatus.Running)
                    {
                        proxy.UpdateJob(DiscoveredSettings.ProfileId, scheduledJob, DiscoveredSettings.RunNow);
                        SaveUpdateProfile(false, builder);
                    }
                    else
                    {
                        // A running job is first cancelled with zero retries and zero timeout. If
                        // that fails, the wait dialog retries after the configured timeout. If it
                        // still fails, Save returns before filters and the password are saved.
                        // Otherwise the old job is removed and rescheduled, and the profile is
                        // updated rather than recreated.
                        var cancellationHelper = new JobCancellationHelper();
                        if (!cancellationHelper.Cancel(proxy, null, DiscoveredSettings.ProfileId, 0, 0, false, false))
                        {
                            ShowCancelDialog();
                        }
                        if (isCancelFailed)
                        {
                            return;
                        }
                        proxy.RemoveJobs(new[] { DiscoveredSettings.ProfileId });
                        ScheduleJobInternal(proxy, scheduledJob, builder, false);
                    }

                    // Every branch above calls SaveUpdateProfile, so this flag reflects this save.
                    // When auto-merge has just been turned on, the map's discovered nodes are sent
                    // to the service as the last history record.
                    if (isChangedToAutoMerge)
                    {
                        using (var provider = new SQLiteConnectionProvider(ClientMapPath, null, () => CredentialsCache.Instance.GetMapPassword(ClientMapPath)))
                        {
                            var storeBase = new DefaultStorage(provider);
                            var dataFactory = new DirectDataAccessorsFactory();
                            dataFactory.Initialize(storeBase);
                            var discNodesAccessor = dataFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
                            proxy.AddLastHistoryRecord(JobGuid, discNodesAccessor.GetAllNodes(),
                                                       CredentialsCache.Instance.GetMapPassword(ClientMapPath));
                        }
                    }
                    if (isChangedFromAutoMerge)
                    {

                        // When auto-merge has just been turned off, the job result is requested
                        // with the flag set to true.
                        proxy.GetJobResult(DiscoveredSettings.ProfileId, true);
                    }
                }
            }
            // These steps run only after scheduling succeeded. The password is cached under
            // ClientMapPath, which for a new profile was just set by SaveUpdateProfile.
            SaveFilters();
            CredentialsCache.Instance.SaveNewPassword(ClientMapPath, credentials.Password);
            Close();
        }

        // saving MergingFilterSettings and update MapData
        private void SaveFilters()
        {
            // Returns without writing when the configuration is null, when auto-merge without
            // filter is chosen, or when there are no maps. For each map, its filter is inserted or
            // updated depending on whether its id is already stored, and the map data is stored
            // unless its ID is EmptyId.
            if (DiscoveredSettings.JobConfiguration == null || DiscoveredSettings.JobConfiguration.AutoMergingWithoutFilter || DiscoveredSettings.MapsWithFilter == null)
            {
                return;
            }
            using (var provider = new SQLiteConnectionProvider(ClientMapPath, null, () => CredentialsCache.Instance.GetMapPassword(ClientMapPath)))
            {
                var ddaFact = new DirectDataAccessorsFactory();
                ddaFact.Initialize(new DefaultStorage(provider));
                var mergingFilterDataAccessor = ddaFact.GetDataAccessor<IMergingFilterDataAccessor>();
                var mapDataDal = new MapDataDAL(provider);
                foreach (var mapData in DiscoveredSettings.MapsWithFilter)
                {
                    mapData.MapPath = ClientMapPath;
                    if (mergingFilterDataAccessor.GetFilterByID(mapData.MergingFilter.Id) == null)
                    {
                        mergingFilterDataAccessor.Save(mapData.MergingFilter);
                    }
                    else
                    {
                        mergingFilterDataAccessor.Update(mapData.MergingFilter);
                    }

                    if (mapData.ID == MapData.EmptyId)
                    {
                        continue;
                    }
                    mapDataDal.StoreMapData(mapData);
                }
            }
        }

        private void ShowCancelDialog()
        {
            // Shows a modal wait dialog whose action sleeps for NtmCancelTimeout milliseconds and
            // then cancels again. It passes NtmCancelRetries minus one as the retry count, so a
            // setting of 3 gives 2. The result goes into isCancelFailed before the dialog is
            // closed through Invoke.
            new WaitDialog
                {
                    Text = Resources.LSGUICODE_MB0_4,
                    LabelText = Resources.LSGUICODE_VB0_102,
                    Action = waitDialog =>
                        {
                            Thread.Sleep(TimeSpan.FromMilliseconds(ConfigReader.ReadConfiguration("NtmCancelTimeout", Int32.Parse, 60000)));
                            var helper = new JobCancellationHelper();
                            using (var proxy = new SchedulingSvcClient())
                            {
                                isCancelFailed = !helper.Cancel(proxy, null, DiscoveredSettings.ProfileId,
                                                ConfigReader.ReadConfiguration("NtmCancelRetries", Int32.Parse, 1) - 1,
                                                ConfigReader.ReadConfiguration("NtmCancelTimeout", Int32.Parse, 60000), true, false);
                            }
                            Invoke(new MethodInvoker(() => waitDialog.Close()));

                        }
                }.ShowDialog();
        }

        private void WriteStats()
        {
            // Every valid credential that is not SNMP is counted as WMI; for example, 5 valid
            // credentials with 2 SNMP report 3 WMI. Specific nodes are IP addresses plus host
            // names. All values go out as one semicolon-separated string.
            var statsStringBuilder = new StringBuilder();
            var countSnmpcred = DiscoveredSettings.JobConfiguration.ValidCredentials.OfType<SnmpCredentials>().Count();
            var countWmicred = DiscoveredSettings.JobConfiguration.ValidCredentials.Count - countSnmpcred;
            statsStringBuilder.Append($"Used SNMP credentials: {countSnmpcred};");
            statsStringBuilder.Append($"Used WMI credential: {countWmicred};");
            statsStringBuilder.Append($"Used Virtualization credentials: {DiscoveredSettings.JobConfiguration.VIMConfiguration.SelectedCredentials.Count()};");
            statsStringBuilder.Append($"Used IP ranges: {DiscoveredSettings.JobConfiguration.IPRanges.Count};");
            statsStringBuilder.Append($"Used specific nodes: {(DiscoveredSettings.JobConfiguration.IPAddresses.Count + DiscoveredSettings.JobConfiguration.HostNames.Count)};");
            statsStringBuilder.Append($"Used subnets: {DiscoveredSettings.JobConfiguration.Subnets.Count};");
            statsStringBuilder.Append($"Hop count: {DiscoveredSettings.JobConfiguration.HopCount};");
            statsStringBuilder.Append($"Ignore ICMP: {DiscoveredSettings.JobConfiguration.DisableICMP};");
            statsStringBuilder.Append($"Frequency mode: {DiscoveredSettings.Frequency};");
            statsStringBuilder.Append($"Merging mode: {(ValteMex.NTM.Common.Enums.Merging.DiscoverySavingMode)DiscoveredSettings.JobConfiguration.DiscoverySavingMode};");
            statsStringBuilder.Append($"Is run now: {DiscoveredSettings.RunNow};");


            StatStorage.Write(@"NTM", StatStorage.CommonAppEvents.RunDiscovery, statsStringBuilder.ToString());
        }

        /// <summary>    
        /// Schedules job in internally and saves profile
        /// </summary>
        /// <param name="clientNew">indicates whether this is new client or not</param>
        private void ScheduleJobInternal(SchedulingSvcClient proxy, ScheduledJob scheduledJob, StringBuilder builder, bool clientNew)
        {
            // A one-time job is scheduled only when run now, and the profile is saved either way.
            // A recurring job is always scheduled first so that JobGuid can key the saved profile,
            // and it is then updated with true when run now.
            if (DiscoveredSettings.Frequency == Frequency.Once)
            {
                if (DiscoveredSettings.RunNow)
                {
                    JobGuid = proxy.ScheduleJob(scheduledJob);
                }
                SaveUpdateProfile(clientNew, builder);
            }
            else
            {
                JobGuid = proxy.ScheduleJob(scheduledJob);
                SaveUpdateProfile(clientNew, builder);
                if (DiscoveredSettings.RunNow)
                {
                    proxy.UpdateJob(JobGuid, scheduledJob, true);
                }
            }
        }

        private void SaveUpdateProfile(bool clientNew, StringBuilder builder)
        {
            // A new profile is saved, and the map path it was written to comes back by ref into
            // ClientMapPath.
            if (clientNew)
            {
                var mapPath = string.Empty;
                DiscoveryProfileHelper.SaveDiscoveryProfile(JobGuid, DiscoveredSettings, builder.ToString(),ref mapPath);
                ClientMapPath = mapPath;
            }
            else
            {
                JobProfile prevProfile, currProfile;
                // The updated profile is compared with currProfile to detect saving-mode changes.
                // When currProfile is null, both flags keep their earlier values.
                DiscoveryProfileHelper.UpdateDiscoveryProfile(JobGuid, DiscoveredSettings, builder.ToString(), ClientMapPath, out prevProfile, out currProfile);
                if (currProfile != null)
                {
                    // True only when the new setting is Automatically and currProfile's mode is
                    // not.
                    isChangedToAutoMerge = DiscoveredSettings.JobConfiguration.DiscoverySavingMode == (int)DiscoverySavingMode.Automatically
                                                && currProfile.DiscoverySavingMode != DiscoverySavingMode.Automatically;
                    // True only when currProfile's mode is AutoMerging and the new setting is not.
                    isChangedFromAutoMerge = DiscoveredSettings.JobConfiguration.DiscoverySavingMode != (int)DiscoverySavingMode.Automatically
                                                && currProfile.DiscoverySavingMode == DiscoverySavingMode.Automatically;
                }
            }
        }

        private void CancelBtClick(object sender, EventArgs e)
        {
            // Closes without saving. cancelBt also carries DialogResult.Cancel and is the form's
            // CancelButton.
            Close();
        }

        private void ResizeToFit()
        {
            // Takes the largest width and the largest height over Panel2 and all scenes, gives
            // every scene that size and grows the form by the same amount. For example, Panel2 at
            // 500x300 with scenes of 520x280 and 480x350 gives 520x350, and a 700x450 form becomes
            // 720x500.
            Size maxSize = Panel2.Size;
            foreach (var scene in controller.Scenes)
            {
                if (scene.Width > maxSize.Width)
                {
                    maxSize.Width = scene.Width;
                }
                if (scene.Height > maxSize.Height)
                {
                    maxSize.Height = scene.Height;
                }
            }
            foreach (var scene in controller.Scenes)
            {
                scene.Size = maxSize;
            }

            Size r = Size; // total size
            r -= Panel2.Size;
            var newSize = maxSize + r;
            Size = newSize;
        }

        private void SetWizardButtons()
        {
            // On the first scene only Next is shown and enabled. The early return leaves
            // discoverButton as it was.
            backBt.Visible = !controller.IsCurrentFirst;
            if (!backBt.Visible)
            {
                nextBt.Visible = nextBt.Enabled = true;
                return;
            }
            // The last scene shows Discover instead of Next and makes Discover the Enter-key
            // button.
            if (controller.IsCurrentLast)
            {
                SaveButtonEnabled = true;
                nextBt.Enabled = false;
                nextBt.Visible = false;
                discoverButton.Visible = true;
                backBt.Visible = true;
                backBt.Focus();
                AcceptButton = discoverButton;
            }
            else
            {
                backBt.Visible = true;
                nextBt.Visible = true;
                discoverButton.Visible = false;
                // Next starts disabled when the network selection scene fails validation. Removing
                // the handler before adding it keeps a single subscription across repeated visits
                // to the same scene.
                var networkScene = controller.GetCurrentScene() as NetworkSelectionScene;
                if (networkScene != null && !networkScene.ValidateScene())
                {
                    nextBt.Enabled = false;
                    backBt.Focus();
                    networkScene.EnableSaveNextButtons -= OnEnableSaveNextButtons;
                    networkScene.EnableSaveNextButtons += OnEnableSaveNextButtons;
                }
                else
                {
                    nextBt.Enabled = true;
                    if (networkScene != null)
                    {
                        networkScene.EnableSaveNextButtons -= OnEnableSaveNextButtons;
                        networkScene.EnableSaveNextButtons += OnEnableSaveNextButtons;
                    }
                }
                var discoverySettingScene = controller.GetCurrentScene() as DiscoverySettingsScene;
                if (discoverySettingScene != null)
                {
                    discoverySettingScene.EnableSaveNextButtons -= OnEnableSaveNextButtons;
                    discoverySettingScene.EnableSaveNextButtons += OnEnableSaveNextButtons;
                }
                AcceptButton = nextBt;
            }
        }
        /// <summary>
        /// Callback from the network selection and discovery settings scenes. It toggles Next and
        /// the Enter-key button, and it updates link states only when the next step is a link.
        /// </summary>
        private void OnEnableSaveNextButtons(bool isEnabled)
        {
            AcceptButton = isEnabled ? nextBt : null;
            nextBt.Enabled = isEnabled;
            var currentScene = controller.GetCurrentScene();
            if (TryToGetLinkLabelForStep(controller.NextScene) != null)
            {
                EnableLinkLabelScene(currentScene, isEnabled);
            }
        }

        public void SetDiscoveryButton(bool isRunNow)
        {
            // The chosen text doubles as the run-now flag: DiscoverButtonClick compares the button
            // text against the first resource.
            discoverButton.Text = isRunNow ? Resources.LSGUICODE_IB0_40 : Resources.LSGUICODE_IB0_41;
        }

        private void SetDefaultConfigurations(NTMDiscoveryJobConfiguration ntmDiscoveryJobConfiguration)
        {
            // The default name is "Untitled_" followed by the short date, with dots and slashes
            // replaced by dashes.
            ntmDiscoveryJobConfiguration.Name = $"Untitled_{DateTime.Now.ToShortDateString().Replace('.','-').Replace('/','-')}";
            ICredentialsManager credentialsManager = new CredentialsManagerBuilder().Build(new SharedCredsAccessorsFactory());
            List<ValteMex.Orion.Core.SharedCredentials.Credential> credList = new List<ValteMex.Orion.Core.SharedCredentials.Credential>();

            // Collects SNMPv2, SNMPv3 and username credentials from the shared credential store.
            credList.AddRange(credentialsManager.GetCredentialsList<SnmpCredentialsV2>());
            credList.AddRange(credentialsManager.GetCredentialsList<SnmpCredentialsV3>());
            credList.AddRange(credentialsManager.GetCredentialsList<UsernameCredentials>());
            // Only credentials whose description contains the marker are preselected. Non-VIM
            // credentials go to ValidCredentials and VIM username credentials go to the VIM
            // selection, so each credential lands in at most one list.
            ntmDiscoveryJobConfiguration.ValidCredentials.AddRange(
                credList.Where(
                    c =>
                        !(c is UsernameCredentials && (c as UsernameCredentials).IsVimCredential) &&
                        !string.IsNullOrEmpty(c.Description) && c.Description.Contains(AutomaticallyUsedCredential)));

            ntmDiscoveryJobConfiguration.VIMConfiguration.SelectedCredentials.AddRange(
                credList.Where(
                    c =>
                        (c is UsernameCredentials) && (c as UsernameCredentials).IsVimCredential && !string.IsNullOrEmpty(c.Description) &&
                        c.Description.Contains(AutomaticallyUsedCredential)));
        }

        private void DiscoverButtonClick(object sender, EventArgs e)
        {
            // runNow is true only when the button shows the run-now text set by
            // SetDiscoveryButton.
            Save(discoverButton.Text == Resources.LSGUICODE_IB0_40);
        }

        private void NetworkDiscoveryScanFormActivated(object sender, EventArgs e)
        {
            // Activated fires on every activation, so the flag is cleared first and the jump runs
            // only once. It enables the first step link, makes the network selection scene
            // current, shows it with Back visible and displays the message.
            if (!findMoreNodesMessage)
            {
                return;
            }
            findMoreNodesMessage = false;

            panDiscoverySteps.Controls.OfType<LinkLabel>().First().Enabled = true;
            controller.SetCurrentScene(controller.Scenes.IndexOf(controller.Scenes.FirstOrDefault(x => x is NetworkSelectionScene)));
            SetActivePage(controller.Scenes.FirstOrDefault(x => x is NetworkSelectionScene));
            backBt.Visible = true;
            MessageBox.Show(Resources.LSGUICODE_MD0_35, Resources.LSGUICODE_MD0_34, MessageBoxButtons.OK);
        }

        private IContainer components;
        private Button backBt;
        private Button nextBt;
        private Button cancelBt;
        private Panel headerPanel;
        public Panel buttonPanel;
        private Label headerTitleLab;
        private Panel Panel1;
        private Panel Panel2;
        private FlowLayoutPanel panDiscoverySteps;
        private Panel headerLinkPanel;
        private Label headerText1Lab;
        private FlowLayoutPanel headerLayoutPanel;
        private Panel headerFormatHelperPanel;
        private TableLayoutPanel buttonsLayoutPanel;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button discoverButton;

        /// <summary>
        /// Disposes the designer components container before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from the form's resources and wires the Click, Load and Activated
        /// handlers. discoverButton carries DialogResult.OK, and cancelBt carries
        /// DialogResult.Cancel and is the form's CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NetworkDiscoveryScanForm));
            this.backBt = new Button();
            this.nextBt = new Button();
            this.cancelBt = new Button();
            this.headerPanel = new Panel();
            this.headerLayoutPanel = new FlowLayoutPanel();
            this.headerText1Lab = new Label();
            this.headerFormatHelperPanel = new Panel();
            this.headerLinkPanel = new Panel();
            this.headerTitleLab = new Label();
            this.buttonPanel = new Panel();
            this.buttonsLayoutPanel = new TableLayoutPanel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.discoverButton = new Button();
            this.Panel1 = new Panel();
            this.panDiscoverySteps = new FlowLayoutPanel();
            this.Panel2 = new Panel();
            this.headerPanel.SuspendLayout();
            this.headerLayoutPanel.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            this.buttonsLayoutPanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // backBt
            // 
            resources.ApplyResources(this.backBt, "backBt");
            this.backBt.Name = "backBt";
            this.backBt.UseVisualStyleBackColor = true;
            this.backBt.Click += new EventHandler(this.BackBtClick);
            // 
            // nextBt
            // 
            resources.ApplyResources(this.nextBt, "nextBt");
            this.nextBt.Name = "nextBt";
            this.nextBt.UseVisualStyleBackColor = true;
            this.nextBt.Click += new EventHandler(this.NextBtClick);
            // 
            // cancelBt
            // 
            resources.ApplyResources(this.cancelBt, "cancelBt");
            this.cancelBt.DialogResult = DialogResult.Cancel;
            this.cancelBt.Name = "cancelBt";
            this.cancelBt.UseVisualStyleBackColor = true;
            this.cancelBt.Click += new EventHandler(this.CancelBtClick);
            // 
            // headerPanel
            // 
            this.headerPanel.BackColor = Color.White;
            this.headerPanel.BackgroundImage = Resources.Discovery_Top_Picture;
            resources.ApplyResources(this.headerPanel, "headerPanel");
            this.headerPanel.Controls.Add(this.headerLayoutPanel);
            this.headerPanel.Controls.Add(this.headerTitleLab);
            this.headerPanel.Name = "headerPanel";
            // 
            // headerLayoutPanel
            // 
            this.headerLayoutPanel.BackColor = Color.Transparent;
            this.headerLayoutPanel.Controls.Add(this.headerText1Lab);
            this.headerLayoutPanel.Controls.Add(this.headerFormatHelperPanel);
            this.headerLayoutPanel.Controls.Add(this.headerLinkPanel);
            resources.ApplyResources(this.headerLayoutPanel, "headerLayoutPanel");
            this.headerLayoutPanel.Name = "headerLayoutPanel";
            // 
            // headerText1Lab
            // 
            resources.ApplyResources(this.headerText1Lab, "headerText1Lab");
            this.headerText1Lab.BackColor = Color.Transparent;
            this.headerText1Lab.Name = "headerText1Lab";
            // 
            // headerFormatHelperPanel
            // 
            resources.ApplyResources(this.headerFormatHelperPanel, "headerFormatHelperPanel");
            this.headerFormatHelperPanel.Name = "headerFormatHelperPanel";
            // 
            // headerLinkPanel
            // 
            resources.ApplyResources(this.headerLinkPanel, "headerLinkPanel");
            this.headerLinkPanel.BackColor = Color.Transparent;
            this.headerLinkPanel.Name = "headerLinkPanel";
            // 
            // headerTitleLab
            // 
            resources.ApplyResources(this.headerTitleLab, "headerTitleLab");
            this.headerTitleLab.BackColor = Color.Transparent;
            this.headerTitleLab.Name = "headerTitleLab";
            // 
            // buttonPanel
            // 
            this.buttonPanel.BackColor = SystemColors.Control;
            this.buttonPanel.Controls.Add(this.buttonsLayoutPanel);
            resources.ApplyResources(this.buttonPanel, "buttonPanel");
            this.buttonPanel.Name = "buttonPanel";
            // 
            // buttonsLayoutPanel
            // 
            resources.ApplyResources(this.buttonsLayoutPanel, "buttonsLayoutPanel");
            this.buttonsLayoutPanel.Controls.Add(this.backBt, 3, 0);
            this.buttonsLayoutPanel.Controls.Add(this.cancelBt, 5, 0);
            this.buttonsLayoutPanel.Controls.Add(this.flowLayoutPanel1, 4, 0);
            this.buttonsLayoutPanel.Name = "buttonsLayoutPanel";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.nextBt);
            this.flowLayoutPanel1.Controls.Add(this.discoverButton);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // discoverButton
            // 
            resources.ApplyResources(this.discoverButton, "discoverButton");
            this.discoverButton.DialogResult = DialogResult.OK;
            this.discoverButton.Name = "discoverButton";
            this.discoverButton.UseVisualStyleBackColor = true;
            this.discoverButton.Click += new EventHandler(this.DiscoverButtonClick);
            // 
            // Panel1
            // 
            resources.ApplyResources(this.Panel1, "Panel1");
            this.Panel1.BackColor = SystemColors.Control;
            this.Panel1.BorderStyle = BorderStyle.FixedSingle;
            this.Panel1.Controls.Add(this.panDiscoverySteps);
            this.Panel1.Name = "Panel1";
            // 
            // panDiscoverySteps
            // 
            resources.ApplyResources(this.panDiscoverySteps, "panDiscoverySteps");
            this.panDiscoverySteps.Name = "panDiscoverySteps";
            // 
            // Panel2
            // 
            resources.ApplyResources(this.Panel2, "Panel2");
            this.Panel2.BackColor = SystemColors.Control;
            this.Panel2.BorderStyle = BorderStyle.FixedSingle;
            this.Panel2.Name = "Panel2";
            // 
            // NetworkDiscoveryScanForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.AppWorkspace;
            this.CancelButton = this.cancelBt;
            this.Controls.Add(this.Panel2);
            this.Controls.Add(this.Panel1);
            this.Controls.Add(this.buttonPanel);
            this.Controls.Add(this.headerPanel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkDiscoveryScanForm";
            this.ShowInTaskbar = false;
            this.Activated += new EventHandler(this.NetworkDiscoveryScanFormActivated);
            this.Load += new EventHandler(this.NetworkDiscoveryScanLoad);
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.headerLayoutPanel.ResumeLayout(false);
            this.headerLayoutPanel.PerformLayout();
            this.buttonPanel.ResumeLayout(false);
            this.buttonsLayoutPanel.ResumeLayout(false);
            this.buttonsLayoutPanel.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.Panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
