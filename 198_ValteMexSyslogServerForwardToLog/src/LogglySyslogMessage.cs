/*
 * Turns one received syslog message into a single RFC 5424-style line for bulk upload: priority,
 * version 1, a UTC timestamp, the sender, three nil fields, a structured-data element holding the
 * token and PEN, then the cleaned message text.
 */
using System;
using System.Globalization;
using System.Text;

using ValteMex.Logging;
using ValteMex.SyslogServer.SyslogAction;

namespace ValteMex.SyslogServer.ForwardToLoggly
{
    class LogglySyslogMessage
    {
        static readonly Log Log = new Log(typeof(LogglyUploader));
        static string Tag = "\"PelvaRen Server\"";


        private string syslogText;
        public LogglySyslogMessage(SyslogMessage msg, string token, string PEN)
        {
            var sb = new StringBuilder();

            string datetime = msg.Date + "T" + msg.Time;
            // Date and time are joined and parsed as local time in the current culture; if parsing
            // fails, the current UTC time is used instead, so a line is always produced.
            if (DateTime.TryParse(datetime, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out var parsedDateTime))
            {
                datetime = parsedDateTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
            }
            else
            {
                Log.Warn("Unable to parse datetime value from SysLogMessage: " + datetime);
                datetime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            }

            sb.Append($@"<{msg.Priority.ToString()}>1 {datetime} ");
            // Uses the peer name, or the address when the name is null or empty.
            sb.Append(string.IsNullOrEmpty(msg.PeerName) ? msg.PeerAddress : msg.PeerName);
            sb.Append(" - - - " + "[" + token + "@" + PEN + " tag=\"PelvaRen Server\"] " + msg.CleanMessageText);
            syslogText = sb.ToString();
        }
        public string MessageText { get { return syslogText; } }
    }
}
