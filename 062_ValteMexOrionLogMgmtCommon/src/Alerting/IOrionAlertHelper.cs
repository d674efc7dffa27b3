/*
 * Contract for listing the alerts that reference a processing rule, copying an alert onto another
 * rule, and creating an alert from parameters, returning alert models or ids.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Common.Alerting
{
    public interface IOrionAlertHelper
    {
        IEnumerable<Models.OrionAlert> GetAssignedAlerts(Guid processingRuleId);

        int DuplicateOrionAlert(int alertId, Guid originalRuleGuid, Guid newRuleGuid);

        int CreateAlert(string alertName, string severity, Guid processingRuleId, OrionAlertResetType resetType, int resetTimeoutMinutes, string ownerUsername);
    }
}
