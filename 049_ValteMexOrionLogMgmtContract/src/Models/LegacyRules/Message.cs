/*
 * Message type and syslog message patterns, optionally matched as regex.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public class Message : Regexable
    {
        public string MessageTypePattern { get; set; }

        public string SyslogMessagePattern { get; set; }
    }
}
