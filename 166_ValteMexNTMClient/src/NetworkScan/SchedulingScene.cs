/*
 * Lets the user choose when a discovery scan runs (once, daily, weekly, monthly or at a custom
 * interval), how its results are saved, and whether they are exported to a remote server, and
 * moves those choices between the controls and a DiscoverySettingsWizardAdapter. InitScene loads a
 * stored profile into the controls, turning a UTC cron string of minute, hour, day, month and
 * weekday into local times. FillData does the reverse and writes the cron text, start date,
 * initial wait, interval, saving mode and connection details back. IsValid re-runs a validation
 * that also shows the red error labels, while the control handlers switch panels and hide those
 * labels as the user edits. The map list and the server settings dialog are kept in fields, so
 * filters edited in the filter editor and typed credentials survive between these calls, and
 * GetSummaryControls rebuilds readable text from an adapter for the summary step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ValteMex.Logging;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NetworkScan.SchedulingFilters;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.MapModel.DAL;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.DiscoveryNetwork;
using ValteMex.NTM.MapModel.Interface;

namespace ValteMex.NTM.Client.NetworkScan
{
    internal partial class SchedulingScene : BaseScene, ISummarySupportable
    {
        /// <summary>
        /// Shared logger; GetSummaryControls and GetFrequency write to it.
        /// </summary>
        private static readonly Log Log = new Log();
        /// <summary>
        /// Maps the next discovery saves into: InitScene replaces them, FillData hands them out as
        /// MapsWithFilter, and the filter editor shares them by reference, so SaveFilter changes
        /// land on these same objects. The list is only reassigned and never cleared, so a later
        /// InitScene call without a profile keeps the previous list.
        /// </summary>
        private List<MapData> maps;
        /// <summary>
        /// One dialog instance lives as long as the scene, so a login, password and server address
        /// typed into it, or copied in by InitScene, are still there when FillData collects them.
        /// </summary>
        private readonly NetworkAtlasServerSettings networkAtlasServerSettings = new NetworkAtlasServerSettings();

        internal SchedulingScene()
        {
            // The controls must exist before anything below touches them.
            InitializeComponent();
            SceneTitle = Properties.Resources.LSGUICODE_IB0_30;
            StepName = "shedulLab";
            HeaderTittle = Properties.Resources.LSGUICODE_IB0_31;
            HeaderText = Properties.Resources.LSGUICODE_IB0_32;
            Order = 5;
            // FillScene runs before the width fitting, so the time, day and frequency lists are
            // already filled when they are measured.
            FillScene();
            FitComboBoxWidthToContent(new List<ComboBox>()
            {
                dailyTimeComBox,
                weeklyTimeComBox,
                monthlyTimeComBox,
                customTimeComBox,
                customComBox,
                frequencyComBox,
                weeklyDayComBox
            });
        }

        private void FitComboBoxWidthToContent(List<ComboBox> comboList)
        {
            comboList.ForEach(FitComboBoxWidthToContent);
        }

        private void FitComboBoxWidthToContent(ComboBox comboBox)
        {
            // Takes the width of the widest item text in the box's own font; the extra 0 keeps Max
            // from throwing when a box has no items, which leaves just the scroll bar width.
            var newDropdownWidth = comboBox.Items.Cast<object>()
                .Select(s => TextRenderer.MeasureText(s.ToString(), comboBox.Font).Width)
                .Concat(new[] { 0 })
                .Max();

            // Adds room for the drop-down's scroll bar, so a widest item of 60 pixels gives 60
            // plus the system scroll bar width.
            comboBox.Width = newDropdownWidth + SystemInformation.VerticalScrollBarWidth;
        }

        private void FillScene()
        {
            // InitializeComponent sets Sorted, which would order the localized names
            // alphabetically. Turning it off before adding keeps each item's index equal to its
            // Frequency value, and InitScene, FillData, Validation and the panel switch all depend
            // on that when they cast SelectedIndex.
            frequencyComBox.Sorted = false;

            // Each index is turned back into a value with Enum.ToObject, so this assumes the
            // Frequency values run from 0 to count-1 without gaps.
            var frequencyLength = Enum.GetNames(typeof(Frequency)).Length;

            for (var i = 0; i < frequencyLength; i++)
            {
                // The resource key is "Frequency_" plus the value name, such as Frequency_Once; a
                // missing key makes the constructor throw.
                frequencyComBox.Items.Add(LookupLocalizedString("Frequency", Enum.ToObject(typeof(Frequency), i).ToString()));
            }

            // This is set while the scene has no parent form yet, so RunNowCbCheckedChanged finds
            // a null ParentForm and does nothing.
            runNowCb.Checked = true;
            var timeList = new List<string>();
            dailyTimeComBox.Items.Clear();
            weeklyTimeComBox.Items.Clear();
            monthlyTimeComBox.Items.Clear();
            customTimeComBox.Items.Clear();
            var date = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Local);
            // Each pass adds two entries half an hour apart, so 24 passes give 48 times from
            // midnight to 23:30 in the current culture's short time format, for example 12:00 AM
            // and 12:30 AM in en-US. The year-1 date only supplies a time of day.
            for (int i = 0; i < 24; i++)
            {
                timeList.Add(date.ToShortTimeString());
                date = date.AddMinutes(30);
                timeList.Add(date.ToShortTimeString());
                date = date.AddMinutes(30);
            }

            // Each box gets its own array and keeps a separate item list; index 0 selects
            // midnight.
            dailyTimeComBox.Items.AddRange(timeList.ToArray());
            dailyTimeComBox.SelectedIndex = 0;
            weeklyTimeComBox.Items.AddRange(timeList.ToArray());
            weeklyTimeComBox.SelectedIndex = 0;
            monthlyTimeComBox.Items.AddRange(timeList.ToArray());
            monthlyTimeComBox.SelectedIndex = 0;
            customTimeComBox.Items.AddRange(timeList.ToArray());
            customTimeComBox.SelectedIndex = 0;
            weeklyDayComBox.Items.Clear();
            var dayLength = Enum.GetNames(typeof(DayOfWeek)).Length;
            // The items are DayOfWeek values 0 to 6 in order, so index 0 is Sunday, and FillData
            // writes that index as the cron weekday.
            for (int i = 0; i < dayLength; i++)
            {
                weeklyDayComBox.Items.Add(Enum.ToObject(typeof(DayOfWeek), i));
            }

            weeklyDayComBox.SelectedIndex = 0;
            // Selecting index 0 raises FrequencyComBoxSelectedIndexChanged, which sets up the
            // panels for the first frequency.
            frequencyComBox.SelectedIndex = 0;
            frequencyComBox.Focus();
            // FillData reads index 1 as hours, so a new schedule defaults to an interval in hours.
            customComBox.SelectedIndex = 1;
            // Dates before this moment can't be picked as a monthly or custom start.
            monthlyDateTimePicker.MinDate = DateTime.Now;
            customDateTimePicker.MinDate = DateTime.Now;
        }

        /// <summary>
        /// Builds a key from the prefix, an underscore and the value, then returns that string from
        /// the project resources; a missing or empty resource throws ArgumentException instead of
        /// showing a blank item.
        /// </summary>
        private string LookupLocalizedString(string prefix, string value)
        {
            var key = string.Format("{0}_{1}", prefix, value);
            var result = Resources.ResourceManager.GetString(key);
            if (string.IsNullOrEmpty(result))
                throw new ArgumentException("no resource");

            return result;
        }

        /// <summary>
        /// Loads a stored profile into the controls. Only an adapter with a non-empty ProfileId is
        /// read; any other data leaves the controls as FillScene set them and only makes sure a map
        /// list exists.
        /// </summary>
        public override void InitScene(IInitDataForScene data)
        {
            var discoverySettings = data as DiscoverySettingsWizardAdapter;
            if (discoverySettings != null && discoverySettings.ProfileId != Guid.Empty)
            {
                // Maps are read from the client map database only when no maps are attached yet.
                // Otherwise the attached maps, with their filters, are used.
                if (discoverySettings.MapsWithFilter == null && !string.IsNullOrEmpty(discoverySettings.ClientMapPath))
                {
                    // The connection provider is disposed as soon as the maps are loaded; the
                    // delegate fetches the map file's password from the credentials cache only
                    // when the provider asks for it.
                    using (var cp = new SQLiteConnectionProvider(discoverySettings.ClientMapPath,
                               System.Configuration.ConfigurationManager.AppSettings["DBScriptLocation"],
                               () => CredentialsCache.Instance.GetMapPassword(discoverySettings.ClientMapPath)))
                    {
                        maps = new MapDataDAL(cp).LoadAllMapData(false);
                    }
                }
                else if (discoverySettings.MapsWithFilter != null)
                {
                    maps = discoverySettings.MapsWithFilter.ToList();
                }

                // This raises the selection handler, so the matching panel is shown before its
                // controls are filled below.
                frequencyComBox.SelectedIndex = (int)discoverySettings.Frequency;

                //convert time ... 
                var localScheduledTime = DateTime.Now;
                // The cron fields are minute, hour, day, month and weekday, as FillData writes
                // them, with hour and minute in UTC. For example, "30 14 * * 3" becomes 14:30 UTC
                // today, shown as 16:30 on a UTC+2 machine, with weekday index 3. With fewer than
                // two fields the current local time is used.
                var crons = discoverySettings.CronExpression.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
                if (crons.Length >= 2)
                {
                    var utcScheduledTime = DateTime.SpecifyKind(new DateTime(localScheduledTime.Year, localScheduledTime.Month, localScheduledTime.Day, int.Parse(crons[1]), int.Parse(crons[0]), 0), DateTimeKind.Utc);
                    localScheduledTime = utcScheduledTime.ToLocalTime();
                }

                // Index 1 fills the daily controls, 2 the weekly, 3 the monthly and 4 the custom
                // ones; index 0 has nothing to fill.
                switch (frequencyComBox.SelectedIndex)
                {
                    case 1:
                        // These time boxes are not drop-down lists, so a time that isn't one of
                        // the half-hour items stays as free text.
                        dailyTimeComBox.Text = localScheduledTime.ToShortTimeString();
                        break;
                    case 2:
                        // When the weekday field is missing, index 0 (Sunday) is used.
                        weeklyDayComBox.SelectedIndex = (crons.Length > 4) ? int.Parse(crons[4]) : 0;
                        weeklyTimeComBox.Text = localScheduledTime.ToShortTimeString();
                        break;
                    case 3:
                        monthlyTimeComBox.Text = localScheduledTime.ToShortTimeString();
                        // A start date already in the past is moved to now, which also keeps the
                        // value at or above the MinDate set in FillScene.
                        monthlyDateTimePicker.Value = discoverySettings.StartDate < DateTime.Now ? DateTime.Now : discoverySettings.StartDate;
                        break;
                    case 4:
                        // The unit is taken from the stored span: a whole number of hours selects
                        // hours (index 1) and anything else selects minutes. For example, 90
                        // minutes has Minutes 30, so index 0 and text 90; 120 minutes has Minutes
                        // 0, so index 1 and text 2.
                        customComBox.SelectedIndex = (discoverySettings.FrequencyTime.Minutes == 0) ? 1 : 0;
                        // Custom schedules take their time of day from StartDate rather than from
                        // the cron string, which FillData leaves empty for them.
                        customTimeComBox.Text = discoverySettings.StartDate.ToShortTimeString();
                        customDateTimePicker.Value = discoverySettings.StartDate < DateTime.Now ? DateTime.Now : discoverySettings.StartDate;
                        customHoursTb.Text = ((customComBox.SelectedIndex == 0)
                                                  ? discoverySettings.FrequencyTime.TotalMinutes
                                                  : discoverySettings.FrequencyTime.TotalHours)
                            .ToString(CultureInfo.InvariantCulture);
                        break;
                }

                // Automatic saving maps to two radio buttons, told apart by
                // AutoMergingWithoutFilter; NewMap maps to the third.
                rbSaveTypeAutomatically.Checked = discoverySettings.JobConfiguration.DiscoverySavingMode.Equals((int)DiscoverySavingMode.Automatically) && !discoverySettings.JobConfiguration.AutoMergingWithoutFilter;
                rbSaveWithoutAdding.Checked = discoverySettings.JobConfiguration.DiscoverySavingMode.Equals((int)DiscoverySavingMode.Automatically) && discoverySettings.JobConfiguration.AutoMergingWithoutFilter;
                rbSaveTypeNew.Checked = discoverySettings.JobConfiguration.DiscoverySavingMode.Equals((int)DiscoverySavingMode.NewMap);
                // Any other saving mode, such as Manually or Undefined, leaves all three
                // unchecked, so the without-adding option becomes the default.
                if (!rbSaveTypeAutomatically.Checked && !rbSaveWithoutAdding.Checked && !rbSaveTypeNew.Checked)
                {
                    rbSaveWithoutAdding.Checked = true;
                }

                // The checkbox handler is wired to Click, so checking the box here does not open
                // the server settings dialog; the stored credentials are copied into the dialog
                // instead.
                if (discoverySettings.COREConnection != null && LicenseHelper.AllowedByLicense())
                {
                    exportDiscoveryResultsToNetworkAtlasCheckBox.Checked = exportDiscoveryResultsToNetworkAtlasCheckBox.Enabled = networkAtlasServerSettingsButton.Enabled = true;

                    networkAtlasServerSettings.Login = discoverySettings.COREConnection.Login;
                    networkAtlasServerSettings.Password = discoverySettings.COREConnection.Password;
                    networkAtlasServerSettings.ServerAddress = discoverySettings.COREConnection.ServerAddress;
                }
            }

            // This is also reached when the data is not a profile, or when a profile has neither
            // maps nor a map path; a single placeholder map with MapData.EmptyId gives the filter
            // editor and FillData something to work with.
            if (maps == null)
            {
                maps = new List<MapData>()
                {
                    new MapData()
                    {
                        ID = MapData.EmptyId,
                        Name = string.Format(Resources.LSGUICODE_MG0_5, 1),
                    }
                }; //default map
            }
        }

        /// <summary>
        /// Writes the scene's choices into the adapter passed in, or into a new one when it isn't a
        /// DiscoverySettingsWizardAdapter, and returns it. Parse failures are not reported here:
        /// the affected fields keep their reset or earlier values, so IsValid should be checked
        /// first.
        /// </summary>
        public override IDataToModify FillData(IDataToModify dataToModify)
        {
            var discoverySettingsAdapter = dataToModify as DiscoverySettingsWizardAdapter ?? new DiscoverySettingsWizardAdapter();
            discoverySettingsAdapter.RunNow = runNowCb.Checked;
            discoverySettingsAdapter.Frequency = (Frequency) frequencyComBox.SelectedIndex;
            // These are reset before the switch so an interval or cron string from a previously
            // chosen frequency doesn't survive. Once matches no case and keeps both empty, while
            // StartDate and InitialWait keep whatever they held.
            discoverySettingsAdapter.FrequencyTime = TimeSpan.Zero;
            discoverySettingsAdapter.CronExpression = string.Empty;
            discoverySettingsAdapter.MapsWithFilter = maps;
            // The culture name is rebuilt into a CultureInfo for each parse, so times are read the
            // same way FillScene formatted them.
            var currentCulture = Thread.CurrentThread.CurrentCulture.ToString();
            COREConnectionDetails coreServerDetails;
            switch ((Frequency)frequencyComBox.SelectedIndex)
            {
                //save custom scene
                case Frequency.Custom:
                    // Only a validated interval is parsed, so int.Parse sees 1 to 5999 minutes or
                    // 1 to 999 hours; if validation fails, FrequencyTime stays zero.
                    if (CustomTextBoxValidation(customHoursTb.Text))
                    {
                        var value = int.Parse(customHoursTb.Text);
                        // Index 1 means hours and any other index means minutes, so text 90 with
                        // index 0 gives 90 minutes.
                        discoverySettingsAdapter.FrequencyTime = (customComBox.SelectedIndex != 1) ?
                                      new TimeSpan().Add(TimeSpan.FromMinutes(value)) :
                                      new TimeSpan().Add(TimeSpan.FromHours(value));
                    }
                    try
                    {
                        // The parsed value supplies only the hour and minute; the date comes from
                        // the picker.
                        var dateTime = DateTime.Parse(customTimeComBox.Text, new CultureInfo(currentCulture));
                        var dataVal = customDateTimePicker.Value;
                        discoverySettingsAdapter.StartDate = new DateTime(dataVal.Year, dataVal.Month, dataVal.Day, dateTime.Hour, dateTime.Minute, 0);
                        // This is the wait from now until the start. A start today at 15:00 while
                        // it is 14:20 gives 40 minutes, and a start that has already passed gives
                        // a negative span.
                        discoverySettingsAdapter.InitialWait = new DateTime(dataVal.Year, dataVal.Month, dataVal.Day, dateTime.Hour, dateTime.Minute, 0).Subtract(DateTime.Now);
                    }
                    catch (FormatException)
                    {
                        // An unparsable time leaves StartDate unchanged and sets no wait.
                        discoverySettingsAdapter.InitialWait = new TimeSpan();
                    }
                    break;
                case Frequency.Daily:
                    //save Daily Time
                    DateTime dailyTime;
                    if (!string.IsNullOrEmpty(dailyTimeComBox.Text.Trim()) &&
                        DateTime.TryParse(dailyTimeComBox.Text, new CultureInfo(currentCulture), DateTimeStyles.None, out dailyTime))
                    {
                        // The combo text has no date, so TryParse gives today at that time with an
                        // unspecified kind, which ToUniversalTime treats as local. On a UTC+3
                        // machine, 02:00 becomes 23:00 UTC and the cron string is "0 23 * * *".
                        dailyTime = dailyTime.ToUniversalTime();
                        var now = DateTime.Now;
                        // StartDate combines today's local date with the UTC hour and minute from
                        // above.
                        discoverySettingsAdapter.StartDate = new DateTime(now.Year, now.Month, now.Day, dailyTime.Hour, dailyTime.Minute, dailyTime.Second);
                        discoverySettingsAdapter.CronExpression = string.Format("{0} {1} * * *", dailyTime.Minute, dailyTime.Hour);
                    }
                    break;
                case Frequency.Weekly:
                    //save Weekly Time
                    DateTime weeklyTime;
                    if (!string.IsNullOrEmpty(weeklyTimeComBox.Text.Trim()) && DateTime.TryParse(weeklyTimeComBox.Text, new CultureInfo(currentCulture), DateTimeStyles.None, out weeklyTime))
                    {
                        weeklyTime = weeklyTime.ToUniversalTime();
                        var now = DateTime.Now;
                        discoverySettingsAdapter.StartDate = new DateTime(now.Year, now.Month, now.Day, weeklyTime.Hour, weeklyTime.Minute, weeklyTime.Second);
                        // The weekday field is the combo index, with 0 for Sunday, so Monday at
                        // 23:00 UTC gives "0 23 * * 1".
                        discoverySettingsAdapter.CronExpression = string.Format("{0} {1} * * {2}", weeklyTime.Minute, weeklyTime.Hour, weeklyDayComBox.SelectedIndex);
                    }
                    break;
                case Frequency.Monthly:
                    //save Monthly Time
                    if (!string.IsNullOrEmpty(monthlyTimeComBox.Text.Trim()))
                    {
                        DateTime monthlyTime;
                        if (DateTime.TryParse(monthlyTimeComBox.Text, new CultureInfo(currentCulture), DateTimeStyles.None, out monthlyTime))
                        {
                            monthlyTime = monthlyTime.ToUniversalTime();
                            var now = monthlyDateTimePicker.Value;
                            // The monthly cron uses the UTC time and takes the day of the month
                            // from the picker, so the 15th at 01:30 UTC gives "30 1 15 * *".
                            discoverySettingsAdapter.CronExpression = string.Format("{0} {1} {2} * *", monthlyTime.Minute, monthlyTime.Hour, now.Day);
                        }

                        try
                        {
                            // StartDate and InitialWait use the local time on the picker's date,
                            // unlike the UTC cron fields; any exception clears the wait.
                            var monthlyLocalTime = DateTime.Parse(monthlyTimeComBox.Text, new CultureInfo(currentCulture));
                            var dataVal = monthlyDateTimePicker.Value;
                            discoverySettingsAdapter.StartDate = new DateTime(dataVal.Year, dataVal.Month, dataVal.Day, monthlyLocalTime.Hour, monthlyLocalTime.Minute, 0);
                            discoverySettingsAdapter.InitialWait = new DateTime(dataVal.Year, dataVal.Month, dataVal.Day, monthlyLocalTime.Hour, monthlyLocalTime.Minute, 0).Subtract(DateTime.Now);
                        }
                        catch (Exception)
                        {
                            discoverySettingsAdapter.InitialWait = new TimeSpan();
                        }
                    }
                    break;
            }
            // The without-adding radio is the only one that sets this flag. It and the automatic
            // radio both save Automatically and the new-map radio saves NewMap, so Manually is
            // never written here.
            discoverySettingsAdapter.JobConfiguration.AutoMergingWithoutFilter = rbSaveWithoutAdding.Checked;
            discoverySettingsAdapter.JobConfiguration.DiscoverySavingMode =
                rbSaveTypeAutomatically.Checked || rbSaveWithoutAdding.Checked ? (int)DiscoverySavingMode.Automatically : (int)DiscoverySavingMode.NewMap;
            dataToModify = discoverySettingsAdapter;

            // This is null when the export checkbox is unchecked.
            coreServerDetails = CollectCoreServerDetails();
            
            // A stored connection with a non-zero Id keeps its object, and so its Id, when the
            // server address and login match ignoring case; only the password is refreshed.
            // Otherwise, or when export is off, the collected details replace it, and they are
            // null when the box is unchecked.
            if(coreServerDetails != null && discoverySettingsAdapter.COREConnection != null 
                && discoverySettingsAdapter.COREConnection.Id != 0)
            {
                // this case is, when user uncheck/check export checkbox
                if (discoverySettingsAdapter.COREConnection.ServerAddress.Equals(coreServerDetails.ServerAddress, StringComparison.OrdinalIgnoreCase)
                    && discoverySettingsAdapter.COREConnection.Login.Equals(coreServerDetails.Login, StringComparison.OrdinalIgnoreCase))
                {
                    discoverySettingsAdapter.COREConnection.Password = coreServerDetails.Password;
                }
                else // new parameters needs to be filled...
                {
                    discoverySettingsAdapter.COREConnection = coreServerDetails;
                }
            }
            else
            {
                discoverySettingsAdapter.COREConnection = coreServerDetails;
            }

            return dataToModify;
        }

        /// <summary>
        /// Validation runs on every read and shows or hides error labels as a side effect.
        /// </summary>
        internal override bool IsValid
        {
            get
            {
                return Validation();
            }
        }

        /// <summary>
        /// Checks only the controls of the selected frequency and returns true for Once. Error
        /// labels are turned on here and turned off by the change handlers.
        /// </summary>
        private bool Validation()
        {
            var result = true;
            var currentCulture = new CultureInfo(Thread.CurrentThread.CurrentCulture.ToString());
            switch ((Frequency)frequencyComBox.SelectedIndex)
            {
                case Frequency.Custom:
                    try
                    {
                        // The interval and the custom time must both be valid, and each helper
                        // shows its own error text.
                        result = CustomTextBoxValidation(customHoursTb.Text) && CustomTimeValidation(customTimeComBox.Text);
                        // A start today must be strictly later than the current time of day. At
                        // 14:20, choosing 14:20 or 14:00 fails and 14:30 passes; a later date
                        // skips this check.
                        if (customDateTimePicker.Value.Date == DateTime.Now.Date)
                        {
                            if (DateTime.Parse(customTimeComBox.Text, currentCulture).TimeOfDay <=
                                DateTime.Now.TimeOfDay)
                            {
                                customDateErrorLab.Text = Resources.LSGUICODE_IB0_48;
                                customDateErrorLab.Visible = true;
                                result = false;
                            }
                        }
                    }
                    catch (FormatException)
                    {
                        // Reached when DateTime.Parse can't read the custom time text.
                        customDateErrorLab.Text = Resources.LSGUICODE_IB0_49;
                        customDateErrorLab.Visible = true;
                        result = false;
                    }
                    break;
                case Frequency.Daily:
                    try
                    {
                        DateTime.Parse(dailyTimeComBox.Text, currentCulture);
                        // Besides the daily time, the custom time text must also parse for this
                        // step to be valid.
                        result = CustomTimeValidation(customTimeComBox.Text);
                    }
                    catch (FormatException)
                    {
                        result = false;
                    }
                    // The label is shown exactly when the result is false.
                    dailyErrorLab.Visible = (((result) ? false : true));
                    break;
                case Frequency.Weekly:
                    try
                    {
                        DateTime.Parse(weeklyTimeComBox.Text, currentCulture);
                        result = CustomTimeValidation(customTimeComBox.Text);
                    }
                    catch (FormatException)
                    {
                        result = false;
                    }
                    weeklyErrorLab.Visible = (((result) ? false : true));
                    break;
                case Frequency.Monthly:
                    try
                    {
                        // Monthly applies the same same-day rule as custom, using the monthly
                        // picker and time box.
                        result = CustomTimeValidation(customTimeComBox.Text);
                        if (monthlyDateTimePicker.Value.Date == DateTime.Now.Date)
                        {
                            if (DateTime.Parse(monthlyTimeComBox.Text, currentCulture).TimeOfDay <=
                                DateTime.Now.TimeOfDay)
                            {
                                monthlyDateErrorLab.Text = Resources.LSGUICODE_IB0_48;
                                monthlyDateErrorLab.Visible = true;
                                result = false;
                            }
                        }
                    }
                    catch (FormatException)
                    {
                        monthlyDateErrorLab.Text = Resources.LSGUICODE_IB0_49;
                        monthlyDateErrorLab.Visible = true;
                        result = false;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Runs whenever the frequency index changes, including from FillScene and InitScene. It
        /// shows only the panel for the chosen frequency and clears any stale error labels.
        /// </summary>
        private void FrequencyComBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // This row sits inside customPanel, so it only appears when the custom panel is
            // visible too.
            flowLayoutPanel1.Visible = frequencyComBox.SelectedIndex > 0;
            HideErrors();

            // Export is re-enabled for every frequency and the settings button follows the
            // checkbox. The Once branch below then unchecks export and disables both, so a one-off
            // scan never exports.
            exportDiscoveryResultsToNetworkAtlasCheckBox.Enabled = true;
            networkAtlasServerSettingsButton.Enabled = exportDiscoveryResultsToNetworkAtlasCheckBox.Checked;

            switch ((Frequency)frequencyComBox.SelectedIndex)
            {
                case Frequency.Once:
                    customPanel.Visible = false;
                    dailyPanel.Visible = false;
                    weeklyPanel.Visible = false;
                    monthlyPanel.Visible = false;
                    // The saving options apply only to repeating scans.
                    discResultPanel.Visible = false;
                    exportDiscoveryResultsToNetworkAtlasCheckBox.Checked = networkAtlasServerSettingsButton.Enabled =
                                                                           exportDiscoveryResultsToNetworkAtlasCheckBox.Enabled = false;
                    break;
                case Frequency.Custom:
                    customPanel.Visible = true;
                    dailyPanel.Visible = false;
                    weeklyPanel.Visible = false;
                    monthlyPanel.Visible = false;
                    discResultPanel.Visible = true;
                    break;
                case Frequency.Daily:
                    customPanel.Visible = false;
                    dailyPanel.Visible = true;
                    weeklyPanel.Visible = false;
                    monthlyPanel.Visible = false;
                    discResultPanel.Visible = true;
                    break;
                case Frequency.Monthly:
                    customPanel.Visible = false;
                    dailyPanel.Visible = false;
                    weeklyPanel.Visible = false;
                    monthlyPanel.Visible = true;
                    discResultPanel.Visible = true;
                    break;
                case Frequency.Weekly:
                    customPanel.Visible = false;
                    dailyPanel.Visible = false;
                    weeklyPanel.Visible = true;
                    monthlyPanel.Visible = false;
                    discResultPanel.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Hides all four error labels; their texts stay as they were last set.
        /// </summary>
        private void HideErrors()
        {
            dailyErrorLab.Visible = weeklyErrorLab.Visible =
                monthlyDateErrorLab.Visible = customDateErrorLab.Visible = false;
        }

        private void CustomHoursTbKeyPress(object sender, KeyPressEventArgs e)
        {
            KeyPressControl(e);
        }

        /// <summary>
        /// Rejects every key except digits and backspace (0x08), so typed letters never reach the
        /// text box; text set in other ways is still checked by CustomTextBoxValidation.
        /// </summary>
        private void KeyPressControl(KeyPressEventArgs e)
        {
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != 0x08)
                e.Handled = true;
        }

        private void CustomHoursTbTextChanged(object sender, EventArgs e)
        {
            // Re-validates on each edit only to show or hide the error label; the result is
            // discarded.
            CustomTextBoxValidation(customHoursTb.Text);
        }

        /// <summary>
        /// Checks the interval text against the selected unit and shows customDateErrorLab when the
        /// check fails.
        /// </summary>
        private bool CustomTextBoxValidation(string text)
        {
            // The message is picked by unit before any check, so the label always describes the
            // current unit.
            customDateErrorLab.Text = (customComBox.SelectedIndex == 1) ? Resources.LSGUICODE_IB0_50 : Resources.LSGUICODE_IB0_63;
            if (!string.IsNullOrEmpty(text.Trim()))
            {
                try
                {
                    // Non-numeric text throws FormatException, which is caught below.
                    var customValue = Convert.ToInt32(text);
                    switch (customComBox.SelectedIndex)
                    {
                        case 0:
                            // Index 0 accepts 1 to 5999 and index 1 accepts 1 to 999; FillData
                            // treats index 0 as minutes and index 1 as hours.
                            if (customValue >= 6000 || customValue <= 0)
                            {
                                customDateErrorLab.Visible = true;
                                return false;
                            }
                            break;
                        case 1:
                            if (customValue >= 1000 || customValue <= 0)
                            {
                                customDateErrorLab.Visible = true;
                                return false;
                            }
                            break;
                    }
                    // A passing value hides the label here, which can also hide a time error shown
                    // earlier on the same label.
                    customDateErrorLab.Visible = false;
                    return true;
                }
                catch (FormatException)
                {
                    customDateErrorLab.Visible = true;
                    return false;
                }
            }
            else
            {
                // Empty or whitespace-only text fails.
                customDateErrorLab.Visible = true;
                return false;
            }
        }

        /// <summary>
        /// Parses with the current culture and, on failure, shows the shared error label with the
        /// time message; it never hides the label itself.
        /// </summary>
        private bool CustomTimeValidation(string text)
        {
            DateTime dateTime;
            var result = DateTime.TryParse(text, out dateTime);
            if (!result)
            {
                customDateErrorLab.Text = Resources.LSGUICODE_IB0_49;
                customDateErrorLab.Visible = true;
            }
            return result;
        }

        private void RunNowCbCheckedChanged(object sender, EventArgs e)
        {
            // ParentForm is null while the scene isn't on a form, for example during construction.
            var f = (NetworkDiscoveryScanForm) ParentForm;
            // Only runNowCb is wired, but choosing its partner unchecks it and raises this event
            // too, so the parent form sees both states.
            if (f != null)
                f.SetDiscoveryButton(((RadioButton) sender).Checked);
        }

        private void CustomDateTimePickerValueChanged(object sender, EventArgs e)
        {
            // This and the picker and time-box handlers below only hide their labels; the next
            // IsValid read shows them again if the values are still wrong.
            customDateErrorLab.Visible = false;
        }

        private void CustomTimeComBoxSelectedValueChanged(object sender, EventArgs e)
        {
            customDateErrorLab.Visible = false;
        }

        private void MonthlyDateTimePickerValueChanged(object sender, EventArgs e)
        {
            monthlyDateErrorLab.Visible = false;
        }

        private void MonthlyTimeComBoxSelectedValueChanged(object sender, EventArgs e)
        {
            monthlyDateErrorLab.Visible = false;
        }

        private void WeeklyTimeComBoxSelectedValueChanged(object sender, EventArgs e)
        {
            weeklyErrorLab.Visible = false;
        }

        private void DailyTimeComBoxSelectedValueChanged(object sender, EventArgs e)
        {
            dailyErrorLab.Visible = false;
        }

        private void NetworkAtlasServerSettingsButtonClick(object sender, EventArgs e)
        {
            StartNAServerSettings();
        }
        private void ExportDiscoveryResultsToNACheckedChanged(object sender, EventArgs e)
        {
            // Wired to Click, so this runs on user clicks and not when code sets Checked. Checking
            // the box opens the settings dialog straight away; unchecking it only disables the
            // settings button.
            networkAtlasServerSettingsButton.Enabled = exportDiscoveryResultsToNetworkAtlasCheckBox.Checked;

            if (exportDiscoveryResultsToNetworkAtlasCheckBox.Checked)
            {
                StartNAServerSettings();
            }
        }

        /// <summary>
        /// Returns a new details object with the dialog's current login, password and server
        /// address when export is checked, and null otherwise.
        /// </summary>
        private COREConnectionDetails CollectCoreServerDetails()
        {
            COREConnectionDetails result = null;
            if (exportDiscoveryResultsToNetworkAtlasCheckBox.Checked)
            {
                result = new COREConnectionDetails
                {
                    Login = networkAtlasServerSettings.Login,
                    Password = networkAtlasServerSettings.Password,
                    ServerAddress = networkAtlasServerSettings.ServerAddress
                };
            }

            return result;
        }

        /// <summary>
        /// Without a license, a notice is shown and export is turned off. With one, the dialog is
        /// shown modally, and export is turned off only when the dialog isn't confirmed with OK and
        /// its own Validate also fails, so cancelling over valid saved settings keeps export on.
        /// </summary>
        private void StartNAServerSettings()
        {
            if (!LicenseHelper.AllowedByLicense())
            {
                CustomMessageBox message = new CustomMessageBox(BoxType.Simple)
                {
                    Title = Resources.LSGUICODE_AK0_105,
                    HeaderText = Resources.LSGUICODE_AK0_105,
                    Image = Resources.InfoIcon,
                    Description = Resources.LSGUICODE_AK0_106,
                    PreLinkText = string.Empty,
                    LinkText = Resources.LSGUICODE_AK0_107,
                    Link = Resources.LSGUICODE_AK0_108,
                    DlgBtnCloseText = Resources.LSGUICODE_AC0_4
                };
                // The notice's close action ends the dialog with Cancel.
                message.OnCloseAction = () => message.DialogResult = DialogResult.Cancel;

                message.ShowDialog();
                exportDiscoveryResultsToNetworkAtlasCheckBox.Checked = networkAtlasServerSettingsButton.Enabled = false;
                return;
            }

            // The dialog is told the checkbox state before it opens.
            networkAtlasServerSettings.ExportDiscoveryResultsToNetworkAtlasChecked = exportDiscoveryResultsToNetworkAtlasCheckBox.Checked;
            if (networkAtlasServerSettings.ShowDialog() != DialogResult.OK
                && !networkAtlasServerSettings.Validate())
            {
                exportDiscoveryResultsToNetworkAtlasCheckBox.Checked = networkAtlasServerSettingsButton.Enabled = false;
            }
        }

        /// <summary>
        /// Builds up to three rows: the scene title with the frequency label and text, the
        /// execution row, and the saving mode for repeating scans.
        /// </summary>
        public List<Control[]> GetSummaryControls(DiscoverySettingsWizardAdapter data)
        {
            var padding = SummaryHelper.GetDefaultPadding();

            List<Control[]> result = new List<Control[]>();
            // The first tag argument is 3 when the saving row follows and 2 for Once.
            result.Add(new Control[]
            {
                SummaryHelper.GetSimpleLabel(
                    string.Format(Resources.LSGUICODE_MD0_1, SceneTitle),
                    SummaryHelper.GetSceneNamePadding(),
                    SummaryHelper.GetSceneNameFont(),
                    SummaryHelper.GetTagString(2+((data.Frequency!=Frequency.Once) ? 1 : 0), 1)),
                SummaryHelper.GetSimpleLabel(Resources.LSGUICODE_SR0_20, padding),
                SummaryHelper.GetSimpleLabel(GetFrequency(data), padding)
            });

            result.Add( new Control[]
            {
                SummaryHelper.GetSimpleLabel(Resources.LSGUICODE_SR0_29, padding),
                SummaryHelper.GetSimpleLabel(GetExecution(data), padding)
            });

            if (data.Frequency!=Frequency.Once)
            {
                result.Add(new Control[]
                {
                    SummaryHelper.GetSimpleLabel(GetiscoveryResultSavingDetails(data), padding, tag: SummaryHelper.GetTagString(1,2))
                });
            }

            Log.Debug("Summary controls for SchedulingScene were created");
            return result;
        }

        /// <summary>
        /// Maps the stored saving mode to its summary text; Undefined and any unknown value give an
        /// empty string.
        /// </summary>
        private string GetiscoveryResultSavingDetails(DiscoverySettingsWizardAdapter discoverySettings)
        {
            switch ((DiscoverySavingMode)discoverySettings.JobConfiguration.DiscoverySavingMode)
            {
                case DiscoverySavingMode.Automatically:
                    return Resources.LSGUICODE_SR0_34;
                case DiscoverySavingMode.Manually:
                    return Resources.LSGUICODE_SR0_35;
                case DiscoverySavingMode.NewMap:
                    return Resources.LSGUICODE_SR0_36;
                case DiscoverySavingMode.Undefined:
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Picks one of four texts, run-now or not, for one-off or repeating scans.
        /// </summary>
        private string GetExecution(DiscoverySettingsWizardAdapter data)
        {
            if (data.Frequency == Frequency.Once)
            {
                return (data.RunNow) ? Resources.LSGUICODE_SR0_30 : Resources.LSGUICODE_SR0_31;
            }
            return (data.RunNow) ? Resources.LSGUICODE_SR0_32 : Resources.LSGUICODE_SR0_33;
        }

        /// <summary>
        /// Rebuilds a readable schedule from the adapter as FillData stored it. Any exception, such
        /// as a missing or non-numeric cron field, is logged and an empty string is returned.
        /// </summary>
        private string GetFrequency(DiscoverySettingsWizardAdapter discoverySettings)
        {
            try
            {
                if (discoverySettings.Frequency == Frequency.Once)
                {
                    return Resources.Frequency_Once;
                }

                //convert time ... 
                var localScheduledTime = DateTime.Now;
                // Uses the same UTC-to-local conversion as InitScene. With fewer than two cron
                // fields, as for custom schedules whose cron FillData leaves empty, the current
                // time is kept.
                var crons = discoverySettings.CronExpression.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (crons.Length >= 2)
                {
                    var utcScheduledTime = DateTime.SpecifyKind(new DateTime(localScheduledTime.Year, localScheduledTime.Month, localScheduledTime.Day, int.Parse(crons[1]), int.Parse(crons[0]), 0), DateTimeKind.Utc);
                    localScheduledTime = utcScheduledTime.ToLocalTime();
                }

                switch (discoverySettings.Frequency)
                {
                    case Frequency.Daily:
                        return string.Format(Resources.LSGUICODE_SR0_21, localScheduledTime.ToString("t", CultureInfo.CurrentCulture));
                    case Frequency.Weekly:
                        var days = Enum.GetValues(typeof(DayOfWeek));
                        // The weekday comes from the fifth cron field, with 0 for Sunday.
                        return string.Format(Resources.LSGUICODE_SR0_22, ((DayOfWeek)days.GetValue(int.Parse(crons[4]))), localScheduledTime.ToString("t", CultureInfo.CurrentCulture));
                    case Frequency.Monthly:
                        // Monthly shows the date and time as now plus InitialWait. FillData set
                        // InitialWait to the start minus the time it ran, so the shown start moves
                        // forward by the time elapsed since then.
                        localScheduledTime = DateTime.Now;
                        var start = localScheduledTime.Add(discoverySettings.InitialWait);
                        return string.Format(Resources.LSGUICODE_SR0_23, start.ToString("d", CultureInfo.CurrentCulture), start.ToString("t", CultureInfo.CurrentCulture));
                    case Frequency.Custom:
                        // Minutes are shown when the span isn't a whole number of hours, and hours
                        // otherwise, so 90 minutes shows 90 and 120 minutes shows 2.
                        var freq = (discoverySettings.FrequencyTime.Minutes != 0)
                                       ? string.Format(Resources.LSGUICODE_SR0_24, discoverySettings.FrequencyTime.TotalMinutes)
                                       : string.Format(Resources.LSGUICODE_SR0_25, discoverySettings.FrequencyTime.TotalHours);
                        var time = localScheduledTime.Add(discoverySettings.InitialWait);
                        return string.Format(Resources.LSGUICODE_SR0_26, freq, time.ToString("d", CultureInfo.CurrentCulture), time.ToString("t", CultureInfo.CurrentCulture));
                }
            }
            catch (Exception e)
            {
                Log.Error("Error occurred while adding Frequency details (Scheduling) in summary scene: ", e);
            }
            return string.Empty;
        }

        public int ColumnCount
        {
            // The widest row built by GetSummaryControls has three controls.
            get { return 3; }
        }

        private void CustomTimeComBoxTextChanged(object sender, EventArgs e)
        {
            // This shares the label with interval errors, so a valid time typed here can hide an
            // interval error until the next check.
            customDateErrorLab.Visible = !CustomTimeValidation(customTimeComBox.Text);
            
        }

        private void EditFilterButtonClick(object sender, EventArgs e)
        {
            // Both filter buttons come here; with no maps a notice is shown instead of the editor.
            if (maps == null || !maps.Any())
            {
                MessageBox.Show(this, Resources.LSGUICODE_MG0_11, Resources.LSGUICODE_AB0_17, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The editor works on the same MapData objects and SaveFilter writes each chosen
            // filter straight onto them, so FillData later hands over the edited filters.
            var filtersEditor = new SchedulingFiltersEditor(maps) { SaveMapFilterAction = SaveFilter };

            filtersEditor.ShowDialog(this);
        }

        private void SaveFilter(MapData map, MergingFilter filter)
        {
            map.MergingFilter = filter;
        }

        /// <summary>
        /// Wired to the automatic and new-map radios; checking the without-adding radio unchecks
        /// one of them, which raises this event too. Each filter button is enabled only when the
        /// radio in its row is checked.
        /// </summary>
        private void RbSaveTypeNewCheckedChanged(object sender, EventArgs e)
        {
            editFilterButton.Enabled = rbSaveTypeAutomatically.Checked;
            editFilterButton2.Enabled = rbSaveTypeNew.Checked;
        }
    }
}
