/*
 * Supplies the pieces shared by published indications: topic strings for IndicationType values and
 * the standard header properties. FixIndicationProperties fills a property dictionary in place and
 * creates a PropertyBag when given null. When no indication ID is present it adds a new GUID, the
 * UTC time and a process-wide sequence number, and when no account ID is set it takes one from
 * AccountContext. GetSequenceNumber hands out those numbers under a lock, so two concurrent calls
 * never get the same value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.Indications
{
	public static class IndicationHelper
	{
	    private static readonly Log log = new Log(typeof(IndicationHelper));
		/// <summary>
		/// Next sequence number to hand out, shared by every caller in the process and guarded by
		/// sync.
		/// </summary>
		private static long sequence = 1;
		private static readonly object sync = new object();

        /// <summary>
        /// Gets indication type (message topic) based on the specified indication type enumeration value
        /// </summary>
        public static string GetIndicationType(IndicationType indicationType)
        {
            switch (indicationType)
            {
                case IndicationType.System_InstanceCreated:
                    return "System.InstanceCreated";
                case IndicationType.System_InstanceDeleted:
                    return "System.InstanceDeleted";
                case IndicationType.System_InstanceModified:
                    return "System.InstanceModified";
                case IndicationType.Orion_PollNow:
                    return "Orion.PollNow";
                case IndicationType.Orion_Rediscovery:
                    return "Orion.Rediscovery";
                case IndicationType.Orion_ProcessDiscoveryResults:
                    return "Orion.ProcessDiscoveryResults";
                case IndicationType.Orion_UserLogin:
                    return "Orion.UserLogin";
                case IndicationType.Orion_UserLogout:
                    return "Orion.UserLogout";
                case IndicationType.Orion_AlertTriggered:
                    return "Orion.AlertTriggered";
                case IndicationType.Orion_AlertUpdated:
                    return "Orion.AlertUpdated";
                case IndicationType.Orion_AlertReset:
                    return "Orion.AlertReset";
                // Enum values not listed above map to an empty string.
                default:
                    return string.Empty;

            }

        }

        /// <summary>
        /// Gets indication properties containing pre-filled indication ID and time
        /// </summary>
        public static PropertyBag GetIndicationProperties()
        {
            return FixIndicationProperties(null);
        }

        /// <summary>
        /// Fixes indication properties, adding missing indication ID, time, sequence number and account ID
        /// </summary>
        public static PropertyBag FixIndicationProperties(PropertyBag properties)
        {
            // The cast back to PropertyBag holds because the core overload either creates a
            // PropertyBag for null input or returns the same object it was given.
            return (PropertyBag)FixIndicationProperties((IDictionary<string, object>)properties);
        }

	    /// <summary>
	    /// Fixes indication properties, adding missing indication ID, time, sequence number and account ID
	    /// </summary>
	    public static IDictionary<string, object> FixIndicationProperties(IDictionary<string, object> properties)
		{
			if (properties == null)
                properties = new PropertyBag();

            // ID, time and sequence number are added together and only when the ID key is absent,
            // so a bag that already has an ID keeps its time and sequence as they are, even if
            // those are missing.
            if (!properties.ContainsKey(IndicationConstants.IndicationId))
            {
                properties.Add(IndicationConstants.IndicationId, Guid.NewGuid());
                properties.Add(IndicationConstants.IndicationTime, DateTime.UtcNow);
				properties.Add(IndicationConstants.SequenceNumber, GetSequenceNumber());
            }

            object accountId;
            // An account ID that is present but is not a non-empty string, such as null or a
            // number, is replaced as well.
            if (!properties.TryGetValue(IndicationConstants.AccountId, out accountId) || String.IsNullOrEmpty(accountId as string))
                properties[IndicationConstants.AccountId] = AccountContext.GetAccountID();
            
            return properties;
        }

        [Conditional("DEBUG")]
        private static void DebugIndicationProperties(IDictionary<string, object> properties)
        {
            if (log.IsDebugEnabled)
            {
                object stackTrace;
                if (!properties.TryGetValue("StackTrace", out stackTrace) || stackTrace == null)
                {
                    properties["StackTrace"] = new StackTrace(2, true).ToString().TrimEnd();
                }
            }
        }

        private static long GetSequenceNumber()
        {
            lock (sync)
            {
                var retVal = sequence;
                // Returns the value before incrementing, so calls yield 1, 2, 3 and so on; after
                // handing out long.MaxValue the counter restarts at 1 instead of overflowing.
                if (sequence == long.MaxValue)
                    sequence = 1;
                else
                    sequence++;

                return retVal;
            }
        }
	}
}
