using ValteMex.SyslogServer.SyslogAction;

namespace ValteMex.SyslogServer.BulkInsert
{
    /// <summary>
    /// Represents a database entity for a syslog message to be inserted.
    /// </summary>
    public struct SyslogEntity
    {
        /// <summary>
        /// Initializes a new instance of <see cref="SyslogEntity"/> with formatted values from a <see cref="SyslogMessage"/>.
        /// </summary>
        /// <param name="syslogMessage">A <see cref="SyslogMessage"/> that will be converted into a database record entity.</param>
        public SyslogEntity(SyslogMessage syslogMessage)
        {
            // Field order matters here because GenericDataReader presumably maps fields by
            // position. Keep it matching the MsgDate, MsgTime, MsgPriority, MsgHostname, MsgText
            // column order of the created table.
            this.MsgDate = syslogMessage.Date;
            this.MsgTime = syslogMessage.Time;
            this.MsgPriority = syslogMessage.PriorityString;
            this.MsgHostname = syslogMessage.PeerName;
            // The cleaned text is stored. The created column holds at most 4096 characters, so
            // longer text will fail the bulk insert.
            this.MsgText = syslogMessage.CleanMessageText;
        }

        /// <summary>
        /// Date of message arrival
        /// </summary>
        public string MsgDate;

        /// <summary>
        /// Time of message arrival
        /// </summary>
        public string MsgTime;

        /// <summary>
        /// Priority of a syslog message
        /// </summary>
        public string MsgPriority;

        /// <summary>
        /// Hostname of syslog message sender
        /// </summary>
        public string MsgHostname;

        /// <summary>
        /// Content of a syslog message
        /// </summary>
        public string MsgText;
    }
}
