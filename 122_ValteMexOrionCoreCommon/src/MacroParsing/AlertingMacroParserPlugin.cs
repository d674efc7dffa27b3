/*
 * Resolves alert-related macro variables such as AlertName, AcknowledgedBy and DownTime into
 * strings, and lists the macro definitions it supports. The constructor fills a case-insensitive
 * table that maps each macro name to a delegate. ResolveMacros stores the AlertingContext taken
 * from Context in a field and then runs the delegate for each requested name. Delegates read that
 * context first. Where a value is missing, they fall back to alert history records, which
 * GetAlertHistory caches per alert and active-alert pair, or to schedule and settings lookups.
 */
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Models.Alerts;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.MacroParsing;
using ValteMex.Orion.Core.Models.Schedules;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;
using Resources = ValteMex.Orion.Core.Common.Strings.Resources;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
  [Export(typeof (IMacroParserPlugin))]
  internal class AlertingMacroParserPlugin : IMacroParserPlugin
  {
    /// <summary>
    /// Keyed by macro name with OrdinalIgnoreCase, so "alertid" and "AlertID" reach the same
    /// delegate; every delegate reads the context field, so it only works after ResolveMacros has
    /// set it.
    /// </summary>
    private readonly Dictionary<string, Func<string>> strategies;
    private readonly FrequenciesDAL frequenciesDal;
    private readonly IAlertHistoryDAL alertHistoryDal;
    /// <summary>
    /// Overwritten at the start of each ResolveMacros call; the strategy delegates read whichever
    /// context was stored last.
    /// </summary>
    private AlertingContext context;
    /// <summary>
    /// Together with cachedActiveAlertId, this is the key for the cached history list; a new
    /// alert/active pair forces a reload.
    /// </summary>
    private int? cachedAlertId;
    private long? cachedActiveAlertId;
    private List<AlertHistory> cachedAlertHistoryItem;

    private readonly Log log = new Log();

    public string PluginID => "Alerting";

    public MacroContext Context { get; set; }

    /// <summary>
    /// Marked obsolete with error=true, so compiled callers cannot use it; it passes a null history
    /// DAL, which makes the wide constructor create an AlertHistoryDAL from the same proxy creator.
    /// </summary>
    [Obsolete("use the wide .ctor", true)]
    public AlertingMacroParserPlugin()
      : this(new SwisConnectionProxyCreator(() => new SwisConnectionProxyFactory(true).CreateConnection()), null)
    {
    }

    public AlertingMacroParserPlugin(
      IInformationServiceProxyCreator proxyCreator,
      IAlertHistoryDAL alertHistoryDal)
    {
      this.frequenciesDal = new FrequenciesDAL(proxyCreator);
      // A supplied IAlertHistoryDAL takes precedence; otherwise one is built over the same proxy
      // creator that FrequenciesDAL uses.
      this.alertHistoryDal = alertHistoryDal ?? new AlertHistoryDAL(proxyCreator);
      this.strategies = new Dictionary<string, Func<string>>(StringComparer.OrdinalIgnoreCase);
      this.strategies["AlertID"] = () =>
      {
        // Nullable IDs become an empty string rather than null, so ResolveMacros still emits a
        // result for them.
        return !this.context.AlertID.HasValue ? string.Empty : this.context.AlertID.ToString();
      };
      this.strategies["AlertDefID"] = () =>
      {
        return this.context.AlertDefID == Guid.Empty ? string.Empty : this.context.AlertDefID.ToString();
      };
      this.strategies["AlertObjectID"] = () =>
      {
        return !this.context.AlertObjectID.HasValue ? string.Empty : this.context.AlertObjectID.ToString();
      };
      this.strategies["AlertActiveID"] = () =>
      {
        return !this.context.AlertActiveID.HasValue ? string.Empty : this.context.AlertActiveID.ToString();
      };
      // These delegates can return null, and ResolveMacros then drops the variable from its
      // results instead of emitting an empty value.
      this.strategies["AlertName"] = () => this.context.AlertName;
      this.strategies["AlertDescription"] = () => this.context.AlertDescription;
      this.strategies["AlertMessage"] = () => this.context.AlertMessage;
      this.strategies["ObjectType"] = () => this.context.ObjectType;
      this.strategies["Severity"] = () => this.context.Severity.ToString();
      this.strategies["LastEdit"] = () =>
      {
        // LastEdit is converted to local time and formatted with the current UI culture.
        return this.context.LastEdit.ToLocalTime().ToString(CultureInfo.CurrentUICulture);
      };
      this.strategies["AlertTriggerTime"] = new Func<string>(this.GetAlertTriggerTimeString);
      this.strategies["LongAlertTriggerTime"] = new Func<string>(this.GetAlertTriggerTimeStringLong);
      this.strategies["Acknowledged"] = new Func<string>(this.GetAcknowledged);
      this.strategies["AcknowledgedBy"] = new Func<string>(this.GetAlertAckAccount);
      this.strategies["AcknowledgedTime"] = new Func<string>(this.GetAlertAckTimeString);
      this.strategies["AcknowledgeUrl"] = new Func<string>(this.GetAcknowledgeUrl);
      this.strategies["AcknowledgeLink"] = new Func<string>(this.GetAcknowledgeLink);
      this.strategies["AlertTriggerCount"] = new Func<string>(this.GetAlertTriggerCount);
      this.strategies["Notes"] = new Func<string>(this.GetNotes);
      this.strategies["TimeOfDay"] = () => this.GetTimeOfDay(this.context.AlertID);
      this.strategies["AlertDetailsUrl"] = () =>
      {
        // The details link is built from the configured web site address plus the alert object ID;
        // a missing ID yields an empty string.
        return !this.context.AlertObjectID.HasValue ? string.Empty : string.Format("{0}/Orion/View.aspx?NetObject=AAT:{1}", MacroParserPluginHelper.WebSiteAddress, context.AlertObjectID);
      };
      this.strategies["DownTime"] = new Func<string>(this.GetDownTimeString);
    }

    /// <summary>
    /// Reports whole minutes elapsed since the trigger time, truncated by the int cast. Example:
    /// trigger at 10:00 local, now 10:47:30 gives 47. A DateTime.MinValue trigger time, which means
    /// no time is known, returns a resource string instead.
    /// </summary>
    private string GetDownTimeString()
    {
      DateTime alertTriggerTime = this.GetAlertTriggerTime();
      return !(alertTriggerTime == DateTime.MinValue) ? ((int) (DateTime.Now.ToLocalTime() - alertTriggerTime).TotalMinutes).ToString() : Resources.LIBCODE_IT0_21;
    }

    internal string GetAlertTriggerCount()
    {
      // A context count of 0 is treated as unknown and is replaced by a history query; a null
      // AlertID is passed as 0. Example: count 3 in the context returns "3" with no query.
      return this.context.AlertTriggerCount == 0 ? this.alertHistoryDal.GetAlertTriggerCount(this.context.AlertID ?? 0).ToString() : this.context.AlertTriggerCount.ToString();
    }

    internal string GetAcknowledged()
    {
      // The context flag wins; otherwise the answer depends on whether any history record of type
      // Acknowledged exists for this alert and active alert.
      return this.context.Acknowledged || this.GetAlertHistory(this.context.AlertID, this.context.AlertActiveID, EventType.Acknowledged) != null ? Resources.MACROPARSERCODE_IBO_1 : Resources.MACROPARSERCODE_IBO_2;
    }

    /// <summary>
    /// Returns the same resource text when there is no AlertID and when no trigger time can be
    /// found.
    /// </summary>
    internal string GetAlertTriggerTimeString()
    {
      if (!this.context.AlertID.HasValue)
        return Resources.LIBCODE_TM0_29;
      DateTime alertTriggerTime = this.GetAlertTriggerTime();
      return alertTriggerTime == DateTime.MinValue ? Resources.LIBCODE_TM0_29 : alertTriggerTime.ToString(CultureInfo.CurrentUICulture);
    }

    /// <summary>
    /// Uses the context's own trigger time only when EventType is 0 and that time is set; otherwise
    /// it takes the first Triggered history record. It returns local time, with DateTime.MinValue
    /// as the "not found" marker that callers test for.
    /// </summary>
    internal DateTime GetAlertTriggerTime()
    {
      int? eventType = this.context.EventType;
      if (eventType.HasValue)
      {
        eventType = this.context.EventType;
        int num = 0;
        // The & together with HasValue reproduces nullable equality: a null EventType never
        // matches 0.
        if (eventType.GetValueOrDefault() == num & eventType.HasValue && this.context.AlertTriggerTime != DateTime.MinValue)
          return this.context.AlertTriggerTime.ToLocalTime();
      }
      AlertHistory alertHistory = this.GetAlertHistory(this.context.AlertID, this.context.AlertActiveID, EventType.Triggered);
      return alertHistory == null || alertHistory.TimeStamp == DateTime.MinValue ? DateTime.MinValue : alertHistory.TimeStamp.ToLocalTime();
    }

    /// <summary>
    /// Same source selection as GetAlertTriggerTime, but the output is the current UI culture's
    /// long date pattern and long time pattern joined by a single space, both in local time.
    /// </summary>
    internal string GetAlertTriggerTimeStringLong()
    {
      int? alertId = this.context.AlertID;
      if (!alertId.HasValue)
        return Resources.LIBCODE_TM0_29;
      alertId = this.context.EventType;
      int num;
      DateTime dateTime;
      if (alertId.HasValue)
      {
        alertId = this.context.EventType;
        num = 0;
        if (alertId.GetValueOrDefault() == num & alertId.HasValue && this.context.AlertTriggerTime != DateTime.MinValue)
        {
          object[] contextTimeParts = new object[2];
          dateTime = this.context.AlertTriggerTime;
          dateTime = dateTime.ToLocalTime();
          contextTimeParts[0] = dateTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.LongDatePattern);
          dateTime = this.context.AlertTriggerTime;
          dateTime = dateTime.ToLocalTime();
          contextTimeParts[1] = dateTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.LongTimePattern);
          return string.Format("{0} {1}", contextTimeParts);
        }
      }
      AlertHistory alertHistory = this.GetAlertHistory(this.context.AlertID, this.context.AlertActiveID, EventType.Triggered);
      if (alertHistory == null || alertHistory.TimeStamp == DateTime.MinValue)
        return Resources.LIBCODE_TM0_29;
      string format = "{0} {1}";
      object[] historyTimeParts = new object[2];
      dateTime = alertHistory.TimeStamp;
      dateTime = dateTime.ToLocalTime();
      historyTimeParts[0] = dateTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.LongDatePattern);
      dateTime = alertHistory.TimeStamp;
      dateTime = dateTime.ToLocalTime();
      historyTimeParts[1] = dateTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.LongTimePattern);
      return string.Format(format, historyTimeParts);
    }

    /// <summary>
    /// The context's AcknowledgedTime is used only when EventType is 2; any other value falls back
    /// to the first Acknowledged history record.
    /// </summary>
    internal string GetAlertAckTimeString()
    {
      int? alertId = this.context.AlertID;
      if (!alertId.HasValue)
        return Resources.LIBCODE_TM0_29;
      alertId = this.context.EventType;
      int num;
      if (alertId.HasValue)
      {
        alertId = this.context.EventType;
        num = 2;
        if (alertId.GetValueOrDefault() == num & alertId.HasValue)
          return this.context.AcknowledgedTime.ToLocalTime().ToString(CultureInfo.CurrentUICulture);
      }
      AlertHistory alertHistory = this.GetAlertHistory(this.context.AlertID, this.context.AlertActiveID, EventType.Acknowledged);
      return alertHistory == null || alertHistory.TimeStamp == DateTime.MinValue ? Resources.LIBCODE_TM0_29 : alertHistory.TimeStamp.ToLocalTime().ToString(CultureInfo.CurrentUICulture);
    }

    /// <summary>
    /// When EventType is 2, the context's AcknowledgedBy is returned as is, so a null there makes
    /// ResolveMacros skip the macro; the history path maps a null account to an empty string.
    /// </summary>
    internal string GetAlertAckAccount()
    {
      int? alertId = this.context.AlertID;
      if (!alertId.HasValue)
        return string.Empty;
      alertId = this.context.EventType;
      if (alertId.HasValue)
      {
        alertId = this.context.EventType;
        int num = 2;
        if (alertId.GetValueOrDefault() == num & alertId.HasValue)
          return this.context.AcknowledgedBy;
      }
      AlertHistory alertHistory = this.GetAlertHistory(this.context.AlertID, this.context.AlertActiveID, EventType.Acknowledged);
      return alertHistory == null ? string.Empty : alertHistory.AccountID ?? string.Empty;
    }

    internal string GetAcknowledgeUrl()
    {
      // The URL's AlertDefID query parameter is filled from AlertObjectID, and a null
      // AlertObjectID yields an empty string.
      int? alertId = this.context.AlertObjectID;
      return !alertId.HasValue ? string.Empty : string.Format("{0}/Orion/Netperfmon/AckAlert.aspx?AlertDefID={1}", MacroParserPluginHelper.WebSiteAddress, alertId);
    }

    internal string GetAcknowledgeLink()
    {
      // HTML output wraps the URL in an anchor whose text comes from the
      // "AlertEngine-AlertAcknowledgeUrlText" setting, which defaults to empty; a missing output
      // configuration or any other content type returns the bare URL.
      OutputConfigurationContext configurationContext = this.Context.GetData<OutputConfigurationContext>();
      return configurationContext == null || configurationContext.ContentType != OutputContentType.Html ? this.GetAcknowledgeUrl() : string.Format("<a style='color:blue;text-decoration:underline' href='{0}'>{1}</a>", this.GetAcknowledgeUrl(), SettingsDAL.GetCurrentString("AlertEngine-AlertAcknowledgeUrlText", string.Empty));
    }

    internal string GetNotes()
    {
      if (!this.context.AlertID.HasValue)
        return string.Empty;
      // Only the first Note record in the cached history is used; a null message becomes an empty
      // string.
      AlertHistory alertHistory = this.GetAlertHistory(this.context.AlertID, this.context.AlertActiveID, EventType.Note);
      return alertHistory == null ? string.Empty : alertHistory.Message ?? string.Empty;
    }

    /// <summary>
    /// Returns null, not an empty list, when Context holds no AlertingContext. Unknown names are
    /// logged at Info level and skipped. A strategy that throws is logged at Error level, and the
    /// loop moves on to the next variable.
    /// </summary>
    public IEnumerable<MacroResult> ResolveMacros(IEnumerable<MacroVariable> variables)
    {
      this.context = this.Context.GetData<AlertingContext>();
      if (this.context == null)
        return null;
      List<MacroResult> macroResultList = new List<MacroResult>();
      foreach (MacroVariable variable in variables)
      {
        try
        {
          Func<string> func;
          // Lookup uses the table's case-insensitive comparer, while the result keeps the caller's
          // original PropertyName and Format.
          if (this.strategies.TryGetValue(variable.PropertyName, out func))
          {
            string str = func();
            if (str != null)
              macroResultList.Add(new MacroResult()
              {
                PropertyName = variable.PropertyName,
                Format = variable.Format,
                PropertyValue = str
              });
          }
          else
            this.log.InfoFormat("Couldn't resolve macros variable '{0}' pluginID '{1}' format '{2}'", variable.PropertyName, PluginID, variable.Format);
        }
        catch (Exception ex)
        {
          string message = string.Format("Couldn't resolve macros variable '{0}' pluginID '{1}' format '{2}'", variable.PropertyName, PluginID, variable.Format);
          this.log.Error(message, ex);
        }
      }
      return macroResultList;
    }

    /// <summary>
    /// An iterator, so the null check and the context test run only when the result is first
    /// enumerated, not at the call. It yields the same 22 names as the strategies table, and
    /// nothing when the context carries no AlertingContext.
    /// </summary>
    public IEnumerable<MacroDefinition> GetAvailableMacroVariables(MacroContext macroContext)
    {
      MacroDefinition macroDefinition;
      if (macroContext == null)
        throw new ArgumentNullException(nameof (context));
      if (macroContext.GetData<AlertingContext>() != null)
      {
        macroDefinition = new MacroDefinition("AlertID", Resources.AlertingPlugin_AlertId, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("AlertObjectID", Resources.AlertingPlugin_AlertObjectID, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("AlertActiveID", Resources.AlertingPlugin_AlertActiveID, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("AlertDefID", Resources.AlertingPlugin_AlertDefId, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("AlertName", Resources.AlertingPlugin_AlertName, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("AlertDescription", Resources.AlertingPlugin_AlertDescription, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("AlertMessage", Resources.AlertingPlugin_AlertMessage, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("ObjectType", Resources.AlertingPlugin_ObjectType, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("Severity", Resources.AlertingPlugin_Severity, "String", "Default");
        yield return macroDefinition;
        // Date-valued macros pass extra format arguments ("DateTime", "Time");
        // LongAlertTriggerTime is typed String because its text is already fully formatted.
        macroDefinition = new MacroDefinition("LastEdit", Resources.AlertingPlugin_LastEdit, "DateTime", "DateTime", "Time");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("AlertTriggerTime", Resources.AlertingPlugin_AlertTriggerTime, "DateTime", "DateTime", "Time");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("LongAlertTriggerTime", Resources.AlertingPlugin_LongAlertTriggerTime, "String", "DateTime", "Time");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("Acknowledged", Resources.AlertingPlugin_Acknowledged, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("AcknowledgedBy", Resources.AlertingPlugin_AcknowledgedBy, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("AcknowledgedTime", Resources.AlertingPlugin_AcknowledgedTime, "DateTime", "DateTime", "Time");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("AcknowledgeUrl", Resources.AlertingPlugin_AcknowledgeUrl, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("AcknowledgeLink", Resources.AlertingPlugin_AcknowledgeLink, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("AlertTriggerCount", Resources.AlertingPlugin_AlertTriggerCount, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("Notes", Resources.AlertingPlugin_Notes, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("TimeOfDay", Resources.AlertingPlugin_TimeOfDay, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("AlertDetailsUrl", Resources.AlertingPlugin_AlertDetailsUrl, "String", "Default");
        yield return macroDefinition;
        macroDefinition = new MacroDefinition("DownTime", Resources.AlertingPlugin_DownTime, "String", "Default");
        yield return macroDefinition;
      }
    }

    /// <summary>
    /// Splits the alert's schedules into those enabled during their period and the rest, and
    /// formats each group with its own resource template. The first group is joined by ";" and the
    /// second by a resource separator. No schedules gives a separate resource text, and a null
    /// alert ID gives an empty string.
    /// </summary>
    private string GetTimeOfDay(int? alertId)
    {
      if (alertId.HasValue)
      {
        List<TimePeriodSchedule> frequenciesForAlert = this.frequenciesDal.GetFrequenciesForAlert(alertId);
        if (frequenciesForAlert.Any<TimePeriodSchedule>())
        {
          StringBuilder stringBuilder = new StringBuilder();
          IEnumerable<TimePeriodSchedule> scheduleList1 = frequenciesForAlert.Where<TimePeriodSchedule>(f => f.EnabledDuringTimePeriod);
          IEnumerable<TimePeriodSchedule> scheduleList2 = frequenciesForAlert.Where<TimePeriodSchedule>(f => !f.EnabledDuringTimePeriod);
          if (scheduleList1.Any<TimePeriodSchedule>())
            stringBuilder.Append(string.Format(Resources.LIBCODE_IT0_5, string.Join(";", scheduleList1.Select<TimePeriodSchedule, string>(f => CronHelper.GetFrequencyName(f, true)))));
          if (scheduleList2.Any<TimePeriodSchedule>())
            stringBuilder.Append(string.Format(Resources.LIBCODE_IT0_6, string.Join(Resources.LIBCODE_IT0_8, scheduleList2.Select<TimePeriodSchedule, string>(f => CronHelper.GetFrequencyName(f, true)))));
          return stringBuilder.ToString();
        }
        return Resources.LIBCODE_IT0_7;
      }
      return string.Empty;
    }

    /// <summary>
    /// Reloads history from the DAL only when the alert ID or the active alert ID differs from the
    /// cached pair, where two nulls count as equal, or when no list is cached yet. Example:
    /// GetAcknowledged followed by GetNotes for the same alert makes one DAL call. The cache lasts
    /// across ResolveMacros calls.
    /// </summary>
    private AlertHistory GetAlertHistory(int? alertId, long? activeAlertId, EventType eventType)
    {
      int? nullable = this.cachedAlertId;
      int? nullable1 = alertId;
      if ((!(nullable.GetValueOrDefault() == nullable1.GetValueOrDefault() & nullable.HasValue == nullable1.HasValue) || !(this.cachedActiveAlertId == activeAlertId) ? 0 : (this.cachedAlertHistoryItem != null ? 1 : 0)) == 0)
      {
        this.cachedAlertId = alertId;
        this.cachedActiveAlertId = activeAlertId;
        this.cachedAlertHistoryItem = this.alertHistoryDal.GetAlertHistory(this.cachedAlertId, this.cachedActiveAlertId);
      }
      // Returns the first record of the requested event type in the order the DAL returned them,
      // or null if there is none.
      return this.cachedAlertHistoryItem.FirstOrDefault<AlertHistory>(h => h.EventType == eventType);
    }
  }
}
