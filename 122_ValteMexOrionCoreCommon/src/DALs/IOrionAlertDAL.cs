using ValteMex.Orion.Core.Models.Alerting;
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface IOrionAlertDAL
{
    IEnumerable<OrionAlertBase> Items();

    IEnumerable<OrionAlertBase> GetUpdated(DateTime lastEdit);

    IEnumerable<OrionAlertBase> GetValidItemsOfObjectType(string objectType);
    /// <summary>
    /// Retrieve all alert IDs
    /// </summary>
    IEnumerable<int> GetAllAlertIds();
    /// <summary>
    /// Unlike GetAllAlertIds, this returns only the enabled alerts.
    /// </summary>
    IEnumerable<int> GetAllEnabledAlertIds();
    OrionAlertBase Get(int alertID);
    /// <summary>
    /// Looks an alert up by its reference GUID rather than by its integer ID.
    /// </summary>
    OrionAlertBase Get(Guid alertRefID);
    int Create(OrionAlertBase alert);
    void Update(OrionAlertBase alert);
    /// <summary>
    /// A single call that both enables and disables, chosen by the enable flag.
    /// </summary>
    void EnableDisableAlert(int alertID, bool enable);

    void Delete(int alertID);

    bool Exist(int alertID);

    /// <summary>
    /// When an Alert is migrated to Orion then reverted to its original e.g. by NCM
    /// it could be set an original predecessor or not. DALs does not know if the Alert is
    /// migrated, is a revert by its owner or really the original Alert.
    /// This method sets the ancestor to zero
    /// </summary>
    /// <param name="alertRefId">the original Alert RefId (not the migrated one)</param>
    /// <param name="enabled">the migrated Alert <c>Enabled</c> property</param>
    void RevertMigratedAlerts(Guid alertRefId, bool enabled);
}
