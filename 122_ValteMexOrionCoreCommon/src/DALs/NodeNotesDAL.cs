/*
 * Reads one page of a node's notes through a SWIS query proxy and deletes all of a node's notes
 * with direct SQL. GetNodeNotes checks the requested sort against a pattern and falls back to
 * newest first. It builds a paged query that also asks for the total row count, maps each result
 * row to a NodeNote with defaults for DBNull, and takes the total from the table's extended
 * properties.
 */
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using System;
using ValteMex.Orion.Core.Common.Swis;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class NodeNotesDAL
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Accepts only a comma-separated list of column names, each optionally bracketed,
        /// optionally table-qualified and optionally followed by ASC or DESC. For example,
        /// "[N].[TimeStamp] DESC, NodeNoteID" matches. Because the clause is pasted into the query
        /// text, anything else is replaced with the default.
        /// </summary>
        private static readonly Regex OrderByPattern = new Regex(
            @"^\s*(\[?\w+\]?\.)?\[?\w+\]?(\s+(ASC|DESC))?(\s*,\s*(\[?\w+\]?\.)?\[?\w+\]?(\s+(ASC|DESC))?)*\s*$",
            RegexOptions.IgnoreCase);

        private readonly ISwisConnectionProxyCreator _swisProxyCreator;

        public NodeNotesDAL(ISwisConnectionProxyCreator swisProxyCreator)
        {
            if (swisProxyCreator == null)
            {
                throw new ArgumentNullException(nameof(swisProxyCreator));
            }

            _swisProxyCreator = swisProxyCreator;
        }

        public NodeNotesDAL() : this(SwisConnectionProxyPool.GetCreator())
        {
        }

        public NodeNotesPage GetNodeNotes(PageableNodeNoteRequest request)
        {
            // The fallback is written back into the caller's request object.
            if (string.IsNullOrWhiteSpace(request.OrderByClause) || !OrderByPattern.IsMatch(request.OrderByClause))
            {
                request.OrderByClause = "[TimeStamp] DESC";
            }

            const string extraClause = " ORDER BY {0} WITH ROWS @startRow TO @pageSize WITH TotalRows";

            var orderBy = string.Format(extraClause, request.OrderByClause);

            // The pageSize parameter carries the last row number, because WITH ROWS takes an
            // inclusive start and end. StartRow 21 with PageSize 10 gives rows 21 to 30.
            var parameters = new Dictionary<string, object>
            {
                { "nodeId", request.NodeId },
                { "startRow", request.StartRow },
                { "pageSize", (request.StartRow + request.PageSize - 1) }
            };

            var sql = "SELECT N.NodeNoteID, N.Note, N.NodeID, N.AccountID, N.TimeStamp FROM Orion.NodeNotes N WHERE N.NodeId = @nodeId" + orderBy;
            DataTable dt;

            using (var proxy = _swisProxyCreator.Create())
            {
                dt = proxy.Query(sql, parameters);
            }

            var nodeEventList = new List<NodeNote>();
            foreach (DataRow row in dt.Rows)
            {
                var nodeEvt = new NodeNote();
                nodeEvt.NodeNoteId = row["NodeNoteId"] != DBNull.Value ? Convert.ToInt32(row["NodeNoteId"]) : 0;
                nodeEvt.NodeId = row["NodeId"] != DBNull.Value ? Convert.ToInt32(row["NodeId"]) : 0;
                nodeEvt.Note = row["Note"] != DBNull.Value ? Convert.ToString(row["Note"]) : string.Empty;
                nodeEvt.AccountID = row["AccountID"] != DBNull.Value ? Convert.ToString(row["AccountID"]) : string.Empty;
                // The stored timestamp is marked as UTC, then converted to local time.
                nodeEvt.TimeStamp = row["TimeStamp"] != DBNull.Value
                    ? DateTime.SpecifyKind(Convert.ToDateTime(row["TimeStamp"]), DateTimeKind.Utc).ToLocalTime()
                    : DateTime.MinValue;

                nodeEventList.Add(nodeEvt);
            }

            var result = new NodeNotesPage();
            // If the proxy returned no TotalRows property, TotalRow keeps its default.
            if (dt.ExtendedProperties.ContainsKey("TotalRows"))
            {
                result.TotalRow = Convert.ToInt32(dt.ExtendedProperties["TotalRows"]);
            }
            result.NodeNotes = nodeEventList;
            return result;
        }

        /// <summary>
        /// Removes every note for the node in a single statement, without going through the SWIS
        /// proxy.
        /// </summary>
        public static void DeleteNodeNotes(int nodeID)
        {
            SqlCommand sqlCmd =
                new SqlCommand("DELETE FROM NodeNotes where NodeID=@id");
            sqlCmd.Parameters.Add("@id", SqlDbType.Int).Value = nodeID;
            SqlHelper.ExecuteNonQuery(sqlCmd);
        }
    }
}
