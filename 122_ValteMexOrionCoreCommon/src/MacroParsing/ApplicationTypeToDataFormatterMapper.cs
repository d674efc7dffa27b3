/*
 * Maps application type names to data formatter IDs through a fixed table. Callers normally share
 * one instance through a lazily created singleton. Several types, such as node, volume and
 * interface status, map to the same "Status" formatter.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
  internal class ApplicationTypeToDataFormatterMapper
  {
    /// <summary>
    /// Uses the default ordinal, case-sensitive comparer, so "core.yesno" finds no match.
    /// </summary>
    private readonly Dictionary<string, string> mappings;

    /// <summary>
    /// Lazy&lt;T&gt; in its default mode builds the instance once, even when first accessed from
    /// several threads.
    /// </summary>
    public static ApplicationTypeToDataFormatterMapper Instance => _instance.Value;

    /// <summary>
    /// Public, so separate instances can still be created; each one builds its own copy of the same
    /// table.
    /// </summary>
    public ApplicationTypeToDataFormatterMapper()
    {
      this.mappings = new Dictionary<string, string>();
      this.mappings.Add("Core.YesNo", "YesNo");
      this.mappings.Add("Core.Bytes.1024", "Bytes");
      this.mappings.Add("Core.TrueFalse", "TrueFalse");
      this.mappings.Add("Core.NodeStatus", "Status");
      this.mappings.Add("Core.VolumeStatus", "Status");
      this.mappings.Add("Interfaces.Status", "Status");
      this.mappings.Add("F5.OrionStatus", "Status");
      this.mappings.Add("Core.Milliseconds", "ResponceTime");
      this.mappings.Add("Core.AuditingActionType", "AuditActionType");
      this.mappings.Add("Core.Percent", "Percent");
      this.mappings.Add("Orchestrators.OrchestratorType", "OrchestratorType");
      this.mappings.Add("SdWan.HAMode", "SdWanHAMode");
      this.mappings.Add("SdWan.HARole", "SdWanHARole");
    }

    /// <summary>
    /// Unknown types return an empty string instead of null; a null appType throws
    /// ArgumentNullException from the dictionary lookup.
    /// </summary>
    public string GetFormatterId(string appType)
    {
      string formatterId;
      if (!this.mappings.TryGetValue(appType, out formatterId))
        formatterId = string.Empty;
      return formatterId;
    }

    private static readonly Lazy<ApplicationTypeToDataFormatterMapper> _instance = new Lazy<ApplicationTypeToDataFormatterMapper>(() => new ApplicationTypeToDataFormatterMapper());
  }
}
