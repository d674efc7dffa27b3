/*
 * Converts between message type text, OrionMessageType values and localized labels.
 * MapOrionMessageType parses text after trimming and lowercasing. GetMessageTypeString produces
 * the same lowercase names in the other direction. The label methods pick resource strings, and
 * the string overload first goes through MapOrionMessageType.
 */
using System;
using ValteMex.Orion.Core.Common.Strings;


namespace ValteMex.Orion.Core.Common
{
    public class OrionMessagesHelper
    {
        /// <summary>
        /// Text that matches none of the cases, including "basic alert" and the empty string, stays
        /// BASIC_ALERT. " Syslog " becomes "syslog" and maps to SYSLOG_MESSAGE. A null argument
        /// throws NullReferenceException at Trim.
        /// </summary>
        public static OrionMessageType MapOrionMessageType(string type)
        {
            var messType = OrionMessageType.BASIC_ALERT;

            switch (type.Trim().ToLowerInvariant())
            {
                case "event":
                    messType = OrionMessageType.EVENT_MESSAGE;
                    break;
                case "syslog":
                    messType = OrionMessageType.SYSLOG_MESSAGE;
                    break;
                case "trap":
                    messType = OrionMessageType.TRAP_MESSAGE;
                    break;
                case "advanced alert":
                    messType = OrionMessageType.ADVANCED_ALERT;
                    break;
                case "audit":
                    messType = OrionMessageType.AUDIT_MESSAGE;
                    break;
            }

            return messType;
        }

        /// <summary>
        /// Any value outside the five named cases yields "basic alert", which MapOrionMessageType
        /// maps back to BASIC_ALERT. Only those five and BASIC_ALERT come back unchanged through
        /// both methods.
        /// </summary>
        public static string GetMessageTypeString(OrionMessageType messType)
        {
            switch (messType)
            {
                case OrionMessageType.EVENT_MESSAGE:
                    return "event";
                case OrionMessageType.SYSLOG_MESSAGE:
                    return "syslog";
                case OrionMessageType.TRAP_MESSAGE:
                    return "trap";
                case OrionMessageType.ADVANCED_ALERT:
                    return "advanced alert";
                case OrionMessageType.AUDIT_MESSAGE:
                    return "audit";
                default:
                    return "basic alert";
            }         
        }

        /// <summary>
        /// Returns localized type string
        /// </summary>
        /// <param name="messType">the message type</param>
        /// <param name="longName">Long version</param>
        /// <param name="plural">For basic and advanced alerts it defines whether should be label plural or singular</param>
        /// <returns></returns>
        public static string GetLocalizedMessageTypeLabel(string messType, bool longName, bool plural)
        {
            return GetLocalizedMessageTypeLabel(MapOrionMessageType(messType), longName, plural);
        }

        /// <summary>
        /// Returns localized type string
        /// </summary>
        /// <param name="messType">the message type</param>
        /// <param name="longName">Long version</param>
        /// <param name="plural">For basic and advanced alerts it defines whether should be label plural or singular</param>
        /// <returns></returns>
        public static string GetLocalizedMessageTypeLabel(OrionMessageType messType, bool longName, bool plural)
        {
            // The flags only matter for the alert types: plural is only consulted for the long
            // advanced alert label, and basic alert labels depend on longName alone.
            switch (messType)
            {
                case OrionMessageType.EVENT_MESSAGE:
                    return Resources.OrionMessageLabel_Event;
                case OrionMessageType.SYSLOG_MESSAGE:
                    return Resources.OrionMessageLabel_Syslog;
                case OrionMessageType.TRAP_MESSAGE:
                    return Resources.OrionMessageLabel_Trap;
                case OrionMessageType.ADVANCED_ALERT:
                    return longName ? (plural ? Resources.OrionMessageLabel_AdvAlert_Long_Plural : Resources.OrionMessageLabel_AdvAlert_Long) : Resources.OrionMessageLabel_AdvAlert_Short;
                case OrionMessageType.AUDIT_MESSAGE:
                    return Resources.OrionMessageLabel_Audit;
                default:
                    return longName ? Resources.OrionMessageLabel_BasicAlert_Long : Resources.OrionMessageLabel_BasicAlert_Short;
            }
        }
    }
}
