/*
 * Loads every alert suppression window from Orion.AlertSuppression through an information-service
 * proxy. Each row becomes a pair of entity URI and an AlertSuppressionEntry holding its start and
 * optional end time. The pairs are returned as a plain list, so several rows with the same URI all
 * stay in the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Models.Alerts;

namespace ValteMex.Orion.Core.Common.DALs
{
    internal class AlertSuppressionDAL : IAlertSuppressionDAL
    {
        private readonly IInformationServiceProxyCreator _creator;

        public AlertSuppressionDAL(IInformationServiceProxyCreator creator)
        {
            // The creator is not checked for null; a null one fails only when LoadEntries calls
            // Create.
            _creator = creator;
        }

        public IEnumerable<KeyValuePair<string, AlertSuppressionEntry>> LoadEntries()
        {
            var result = new List<KeyValuePair<string, AlertSuppressionEntry>>();
            using (var swis = _creator.Create())
            {
                 // A null table or null row collection gives an empty result instead of an
                 // exception.
                 var data = swis.Query("SELECT EntityUri, SuppressFrom, SuppressUntil FROM Orion.AlertSuppression");
                 if (data != null && data.Rows != null)
                 {
                     // AddRange runs the projection right away, so every row is mapped before the
                     // proxy is disposed.
                     result.AddRange(data.Rows.Cast<DataRow>().Select(FromDataRow));
                 }
            }
            return result;
        }

        /// <summary>
        /// EntityUri and SuppressFrom are cast directly, so a DBNull in either throws
        /// InvalidCastException; only SuppressUntil may be null, and it then becomes a null end
        /// time.
        /// </summary>
        private KeyValuePair<string, AlertSuppressionEntry> FromDataRow(DataRow dataRow)
        {
            var uri = (string)dataRow["EntityUri"];
            var from = (DateTime)dataRow["SuppressFrom"];
            var until = dataRow.IsNull("SuppressUntil") ? (DateTime?)null : (DateTime)dataRow["SuppressUntil"];

            var entry = new AlertSuppressionEntry
            {
                SuppressFrom = from,
                SuppresUntil = until
            };

            return new KeyValuePair<string, AlertSuppressionEntry>(uri, entry);
        }
    }
}
