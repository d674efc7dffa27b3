using ValteMex.Orion.Core.Common.Models.Alerts;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface IAlertSuppressionDAL
{
    /// <summary>
    /// Loads entries from <see cref="DbTables.AlertSuppression"/>,
    /// skipping entries with non-standard <see cref="AlertSuppressionEntryType"/> values, but retaining any associated data.
    /// </summary>
    IEnumerable<KeyValuePair<string, AlertSuppressionEntry>> LoadEntries();
}
