/*
 * Writes "updating" and "updated" events to the event log for a named host, with the message built
 * from a localized server-type label and the host name. Both public methods reject an empty host
 * name and then delegate to TryInsertUpdateEvent. That method queries OrionServers for the host's
 * ServerType and inserts an event only when the type maps to a label. A MainPoller host, a missing
 * row and an unknown type all produce no event. Any exception during lookup or insert is logged
 * and not rethrown.
 */
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Strings;
using ValteMex.Logging;
using ValteMex.Data.SQL;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using System;
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Administration.Orion
{
    internal class OrionEvents : IOrionEvents
    {
        /// <summary>
        /// TOP 1 limits the result to one row, and the host name goes in as a parameter rather than
        /// being concatenated.
        /// </summary>
        private const string query = "SELECT TOP 1 ServerType FROM [dbo].[OrionServers] WHERE(HostName = @hostName)";
        private static Log log = new Log();

        /// <summary>
        /// These numeric values are stored as the event type ids, so changing them changes what is
        /// written to the event log.
        /// </summary>
        private enum AdministrationEventType
        {
            ServiceWasUpdated = 7200,
            ServiceUpdating = 7201
        }

        public void InsertServiceUpdating(string hostName)
        {
            Require.NotEmpty(hostName);
            TryInsertUpdateEvent(hostName, AdministrationEventType.ServiceUpdating, Resources.OrionEvent_SWA_Updating);
        }

        public void InsertServiceUpdated(string hostName)
        {
            Require.NotEmpty(hostName);
            TryInsertUpdateEvent(hostName, AdministrationEventType.ServiceWasUpdated, Resources.OrionEvent_SWA_Updated);
        }

        private void TryInsertUpdateEvent(string hostName, AdministrationEventType eventType, string messageFormat)
        {
            try
            {
                var serverType = GetOrionServerType(hostName);
                if (serverType != null)
                {
                    // The format receives {0} as the server-type label and {1} as the host name.
                    EventsDAL.InsertEvent(0, 0, string.Empty, (int)eventType, string.Format(messageFormat, serverType, hostName));
                    log.InfoFormat("Event '{0}' on '{1}' was inserted into event log", eventType, hostName);
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Failed inserting event '{0}' on '{1}' into event log\n{2}", eventType, hostName, ex);
            }
        }

        private string GetOrionServerType(string hostName)
        {
            // Stays empty when no row matches, which falls through to the default case and logs an
            // error.
            string serverType = "";
            using (var sqlCommand = SqlHelper.GetTextCommand(query))
            {
                sqlCommand.Parameters.Add("@hostName", SqlDbType.NVarChar).Value = hostName;
                using (var reader = SqlHelper.ExecuteReader(sqlCommand))
                    while (reader.Read())
                    {
                        // With TOP 1 the loop body runs at most once.
                        serverType = DatabaseFunctions.GetString(reader, "ServerType");
                    }
            }
            switch (serverType)
            {
                case "AdditionalPoller":
                    return Resources.OrionEvent_AdditionalPoller;
                case "AdditionalWebsite":
                    return Resources.OrionEvent_AdditionalWeb;
                case "FreePoller":
                    return Resources.OrionEvent_FreePoller;
                case "MainPoller":
                    // Returns null without logging, so no event is inserted for a main poller.
                    return null;
                default:
                    log.ErrorFormat("Could not determine server type for host: {0}", hostName);
                    return null;
            }
        }
    }
}
