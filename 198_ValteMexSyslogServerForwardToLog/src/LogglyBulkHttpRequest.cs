/*
 * Builds a bulk upload request whose resource path carries the customer token and a fixed tag, and
 * whose plain-text body holds one formatted syslog line per message.
 */
using System.Collections.Generic;
using System.Text;
using RestSharp;

namespace ValteMex.SyslogServer.ForwardToLoggly
{
    class LogglyBulkHttpRequest : RestRequest
    {
        public const string BaseUrl = "https://logs-01-tls10.loggly.com/";
        public const string LogglyPEN = "41058";

        public LogglyBulkHttpRequest(string customerToken) : base($"bulk/{customerToken}/tag/PelvaRenServer")
        {

        }

        public LogglyBulkHttpRequest(string customerToken, IEnumerable<LogglySyslogMessage> messages)
            : base($"bulk/{customerToken}/tag/PelvaRenServer")
        {
            SetMessages(messages);
        }

        /// <summary>
        /// Uses AppendLine, so each message becomes its own line and the body is newline-delimited;
        /// an empty sequence gives an empty body.
        /// </summary>
        public void SetMessages(IEnumerable<LogglySyslogMessage> messages)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var msg in messages)
            {
                sb.AppendLine(msg.MessageText);
            }
            this.AddParameter("text/plain", sb.ToString(), ParameterType.RequestBody);
        }
    }
}
