/*
 * Lists pollers attached to power control units on the nodes of one engine as
 * GroupPollerAssignment values, either all of them or only the enabled ones. The SQL is assembled
 * by filling format placeholders with a poller-type filter and grouping columns taken from the
 * PollersDAL base. The engine ID and the filter's parameters are then bound, and rows are streamed
 * lazily. Because the method is an iterator, the query runs only when the result is enumerated,
 * and the reader stays open until enumeration ends.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class PcuPollersDAL : PollersDAL, IPcuPollersDAL
    {
        public string[] PcuPollingDescriptionsSources()
        {
            return new[] { "NodesData", "Pollers", "PowerControlUnit" };
        }

        public IEnumerable<GroupPollerAssignment> GetPcuPollers(int engineID, IEnumerable<GroupByOptions> groupBy, params string[] pollerTypes)
        {
            return GetPcuPollers(engineID, false, groupBy, pollerTypes);
        }

        public IEnumerable<GroupPollerAssignment> GetEnabledPcuPollers(int engineID, IEnumerable<GroupByOptions> groupBy, params string[] pollerTypes)
        {
            return GetPcuPollers(engineID, true, groupBy, pollerTypes);
        }

        /// <summary>
        /// Uses yield return, so nothing runs before enumeration starts, and abandoning it early
        /// disposes the command and reader.
        /// </summary>
        private IEnumerable<GroupPollerAssignment> GetPcuPollers(int engineID, bool enabledOnly, IEnumerable<GroupByOptions> groupBy, params string[] pollerTypes)
        {
            // The placeholders are: {0} a leading comma, {1} the grouping columns, {2} the poller
            // filter inside the JOIN, {3} "ORDER BY ", and {4} ", pcu.PcuID". {1} appears twice,
            // once in the select list and once in the ordering. With a list such as pcu.NodeID,
            // the query ends "ORDER BY pcu.NodeID, pcu.PcuID". With an empty list, there is no
            // extra column and no ORDER BY.
            string sqlPcuPollers = @"
SELECT
    pcu.PcuID,
    'PCU' as NetObjectType,
    p.PollerType {0}{1}
FROM Nodes n WITH (NOLOCK)
JOIN PowerControlUnit pcu WITH(NOLOCK)
ON
    n.NodeID = pcu.NodeID
JOIN Pollers p WITH(NOLOCK)
ON
    p.NetObjectType = 'PCU' AND
    p.NetObjectID = pcu.PcuID
    {2}
WHERE
    n.EngineID = @engineid
    {3}{1}{4}";

            SqlParameter[] parameters;
            string pollersFilter = CreatePollersFilter(pollerTypes, out parameters);

            if (enabledOnly)
            {
                // The enabled condition joins the filter in the JOIN's ON clause; for this inner
                // join it limits the rows just as a WHERE would.
                pollersFilter += " AND p.Enabled=1 ";
            }

            string queryColumns = ComposeColumnNamesList(groupBy, "pcu.NodeID", "n.PollInterval", "n.StatCollection", "n.RediscoveryInterval");

            sqlPcuPollers = string.Format(sqlPcuPollers, string.IsNullOrEmpty(queryColumns) ? "" : ", ", queryColumns, pollersFilter,
                string.IsNullOrEmpty(queryColumns) ? "" : "ORDER BY ", string.IsNullOrEmpty(queryColumns) ? "" :  ", pcu.PcuID");

            using (var command = SqlHelper.GetTextCommand(sqlPcuPollers))
            {
                command.Parameters.AddWithValue("engineid", engineID);

                // No parameters are added when the filter produced none.
                if (parameters != null)
                    command.Parameters.AddRange(parameters);

                using (var reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        yield return GetGroupPollerAssignment(reader);
                    }
                }
            }
        }
    }
}
