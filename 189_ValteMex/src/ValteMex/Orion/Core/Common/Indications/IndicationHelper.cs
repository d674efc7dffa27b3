/*
 * Maps indication type enum values to their published type names, folding several alias values
 * onto one name, and fills in the standard properties an indication carries. Both public property
 * methods route into the dictionary overload of FixIndicationProperties. That overload allocates a
 * PropertyBag when given none and stamps the id, UTC time and sequence number once, keyed on
 * whether an IndicationId is already present. It also fills the account id from AccountContext.
 * The sequence counter is one static value shared by every caller and thread, advanced atomically.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.Indications
{
    public static class IndicationHelper
    {
        /// <summary>
        /// Read only by the debug helper, to decide whether a stack trace is worth capturing.
        /// </summary>
        private static readonly Log log = new Log(typeof(IndicationHelper));
        /// <summary>
        /// Starts at 0, so the first stamped indication gets sequence number 1.
        /// </summary>
        private static long sequence = 0;
        /// <summary>
        /// Aliases share a result: System_InstanceCreated, Created and Added all yield
        /// "System.InstanceCreated", and AlertModified and OrionAlertUpdate both yield
        /// "Orion.AlertUpdated".
        /// </summary>
        public static string GetIndicationType(IndicationType indicationType)
        {
            switch (indicationType)
            {
                case IndicationType.System_InstanceCreated:
                case IndicationType.Created:
                case IndicationType.Added:
                    return "System.InstanceCreated";
                case IndicationType.System_InstanceDeleted:
                case IndicationType.Deleted:
                    return "System.InstanceDeleted";
                case IndicationType.System_InstanceModified:
                case IndicationType.Modified:
                case IndicationType.Updated:
                case IndicationType.ObjectModified:
                    return "System.InstanceModified";
                case IndicationType.Orion_PollNow:
                    return "Orion.PollNow";
                case IndicationType.Orion_Rediscovery:
                    return "Orion.Rediscovery";
                case IndicationType.Orion_ProcessDiscoveryResults:
                    return "Orion.ProcessDiscoveryResults";
                case IndicationType.Orion_UserLogin:
                case IndicationType.AccountLoginSuccessful:
                case IndicationType.AccountLoginAnonymous:
                    return "Orion.UserLogin";
                case IndicationType.Orion_UserLogout:
                case IndicationType.AccountLogout:
                    return "Orion.UserLogout";
                case IndicationType.Orion_AccessDeniedLoadingView:
                    return "Orion.AccessDeniedLoadingView";
                case IndicationType.Orion_AlertTriggered:
                case IndicationType.AlertTriggered:
                case IndicationType.OrionAlertTriggered:
                    return "Orion.AlertTriggered";
                case IndicationType.Orion_AlertUpdated:
                case IndicationType.AlertUpdated:
                case IndicationType.AlertModified:
                case IndicationType.OrionAlertUpdate:
                    return "Orion.AlertUpdated";
                case IndicationType.Orion_AlertReset:
                case IndicationType.AlertReset:
                case IndicationType.OrionAlertReset:
                    return "Orion.AlertReset";
                case IndicationType.Orion_AlertCleared:
                case IndicationType.AlertCleared:
                case IndicationType.OrionAlertClear:
                    return "Orion.AlertCleared";
                case IndicationType.System_SchemaChanged:
                    return "System.SchemaChanged";
                case IndicationType.Orion_AlertConfigurationsChangeCompleted:
                    return "Orion.AlertConfigurationsChangeCompleted";
                case IndicationType.Orion_ServiceStarted:
                    return "Orion.ServiceStarted";
                case IndicationType.Orion_ServiceRestarted:
                    return "Orion.ServiceRestarted";
                case IndicationType.Orion_ServiceStopped:
                    return "Orion.ServiceStopped";
                case IndicationType.Orion_SessionEnd:
                case IndicationType.SessionClose:
                    return "Orion.SessionEnd";
                case IndicationType.AccountAdded:
                    return "Orion.AccountAdded";
                case IndicationType.AccountDeleted:
                    return "Orion.AccountDeleted";
                case IndicationType.AccountLockedOut:
                    return "Orion.AccountLockedOut";
                case IndicationType.AccountUnlocked:
                    return "Orion.AccountUnlocked";
                case IndicationType.PasswordChangeSuccessful:
                    return "Orion.PasswordChangeSuccessful";
                case IndicationType.PasswordChangeFailed:
                    return "Orion.PasswordChangeFailed";
                case IndicationType.UserPasswordChangeByAdminSuccessful:
                    return "Orion.UserPasswordChangeByAdminSuccessful";
                case IndicationType.UserPasswordChangeByAdminFailed:
                    return "Orion.UserPasswordChangeByAdminFailed";
                // Any value not listed, including new enum members, yields an empty string instead
                // of throwing, so callers must check for it.
                default:
                    return string.Empty;
            }
        }

        public static PropertyBag GetIndicationProperties()
        {
            // Passing null makes the dictionary overload create a fresh PropertyBag, so the result
            // already carries id, time, sequence number and account id.
            return FixIndicationProperties(null);
        }

        public static PropertyBag FixIndicationProperties(PropertyBag properties)
        {
            // The cast back holds because the dictionary overload returns either the same instance
            // it was given or a new PropertyBag.
            return (PropertyBag) FixIndicationProperties((IDictionary<string, object>) properties);
        }

        /// <summary>
        /// NoInlining keeps this method as its own frame on the call stack rather than merged into
        /// its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IDictionary<string, object> FixIndicationProperties(IDictionary<string, object> properties)
        {
            if (properties == null)
            {
                properties = new PropertyBag();
            }
            // The three stamps go in together only when IndicationId is missing, so a bag that
            // already has an id keeps its existing time and sequence values and consumes no
            // sequence number. Add throws under the IDictionary contract if a key is already
            // present.
            if (!properties.ContainsKey(IndicationConstants.IndicationId))
            {
                properties.Add(IndicationConstants.IndicationId, Guid.NewGuid());
                properties.Add(IndicationConstants.IndicationTime, DateTime.UtcNow);
                properties.Add(IndicationConstants.SequenceNumber, GetSequenceNumber());
            }
            object accountId;
            // A present but non-string account id counts as missing here: an int 5 fails the 'as
            // string' test, so it is replaced.
            if (!properties.TryGetValue(IndicationConstants.AccountId, out accountId) || string.IsNullOrEmpty(accountId as string))
            {
                // The indexer overwrites an existing entry, where Add would throw.
                properties[IndicationConstants.AccountId] = AccountContext.GetAccountID();
            }
            return properties;
        }
        
        /// <summary>
        /// Conditional("DEBUG") drops calls to this method from builds compiled without the DEBUG
        /// symbol.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("DEBUG")]
        private static void DebugIndicationProperties(IDictionary<string, object> properties)
        {
            if (log.IsDebugEnabled)
            {
                object stackTrace;
                // A trace the caller already supplied is left as it is; only a missing or null
                // entry is filled.
                if (!properties.TryGetValue("StackTrace", out stackTrace) || (stackTrace == null))
                {
                    // Skipping 2 frames leaves out this method and its direct caller. False omits
                    // file and line details, and TrimEnd with an empty array strips trailing
                    // whitespace.
                    properties["StackTrace"] = new StackTrace(2, false).ToString().TrimEnd(new char[0]);
                }
            }
        }

        private static long GetSequenceNumber()
        {
            // Interlocked.Increment returns the new value atomically, so concurrent callers never
            // receive the same number. After long.MaxValue it wraps to long.MinValue without
            // throwing.
            return Interlocked.Increment(ref sequence);
        }
        
    }
}
