/*
 * Shared base for publishers and subscribers that signal each other through a named Windows kernel
 * event. The event name is the given name behind the Global\ prefix, so processes in other
 * sessions that use the same name reach the same event. OpenOrCreate returns an existing event, or
 * else creates a manual-reset, initially unsignalled one that any authenticated user may fully
 * control.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.Synchronization
{
    public abstract class LocalSynchronizationBase
    {
        protected static readonly Log Log = new Log();

        private const string GlobalPrefix = "Global\\";

        /// <summary>
        /// With these defaults the publisher holds the event set for 400 ms. That ends before the
        /// subscriber's 500 ms throttle emits, so a subscriber re-arming its wait normally finds
        /// the event already reset.
        /// </summary>
        internal static readonly TimeSpan DefaultSubscriberDebounceInterval = TimeSpan.FromMilliseconds(500);
        internal static readonly TimeSpan DefaultPublisherEventSetInterval = TimeSpan.FromMilliseconds(400);

        protected LocalSynchronizationBase(Type eventType)
            : this(eventType.FullName)
        {
        }

        protected LocalSynchronizationBase(string eventName)
        {
            // Null or empty names are rejected; through the type constructor this also covers a
            // type whose FullName is null.
            if (string.IsNullOrEmpty(eventName))
            {
                throw new ArgumentException("Event name should not be null or empty.", nameof(eventName));
            }

            EventName = GlobalPrefix + eventName;
        }

        public string EventName { get; }

        protected static EventWaitHandle OpenOrCreate(string eventName)
        {
            if (!EventWaitHandle.TryOpenExisting(eventName, out EventWaitHandle eventWaitHandle))
            {
                return Create(eventName);
            }

            return eventWaitHandle;
        }

        protected static EventWaitHandle Create(string eventName)
        {
            try
            {
                // Create event that can be accessed by every authenticated user's process
                var rule = new EventWaitHandleAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null), EventWaitHandleRights.FullControl, AccessControlType.Allow);
                var sec = new EventWaitHandleSecurity();
                sec.AddAccessRule(rule);
                bool success;
                return new EventWaitHandle(false, EventResetMode.ManualReset, eventName, out success, sec);
            }
            catch (Exception ex)
            {
                Log.Fatal($"Failed to create synchronization event '{eventName}' due to the exception.", ex);

                throw;
            }
        }
    }
}
