using ValteMex.Logging;
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace ValteMex.Orion.Core.Common.Synchronization
{
	/// <summary>
	/// Base for the publisher and subscriber of one machine-wide named event; both sides derive the
	/// same name from the same type, so they meet on the same kernel event.
	/// </summary>
	public abstract class LocalSynchronizationBase
	{
		private const string GlobalPrefix = @"Global\";

		protected static readonly Log Log = new Log();

		internal static readonly TimeSpan DefaultSubscriberDebounceInterval = TimeSpan.FromMilliseconds(500);

		internal static readonly TimeSpan DefaultPublisherEventSetInterval = TimeSpan.FromMilliseconds(400);

		public string EventName { get; }

		protected LocalSynchronizationBase(Type eventType)
			: this(eventType.FullName)
		{ }

		/// <summary>
		/// Throws ArgumentException on a null or empty name; otherwise the stored name is always
		/// "Global\" plus the given name.
		/// </summary>
		protected LocalSynchronizationBase(string eventName)
		{
			if (string.IsNullOrEmpty(eventName))
			{
				throw new ArgumentException("Event name should not be null or empty.", nameof(eventName));
			}

			// https://msdn.microsoft.com/en-us/library/dd411228.aspx
			// We open it globally by default which is required for proper working with multiple Application Domains.
			// Global\eventName is different from eventName because it is opened in different kernel object namespace.
			EventName = GlobalPrefix + eventName;
		}

		/// <summary>
		/// Opens an existing event first so that every process shares one kernel object; it creates
		/// only when none exists yet.
		/// </summary>
		protected static EventWaitHandle OpenOrCreate(string eventName)
		{
			return EventWaitHandle.TryOpenExisting(eventName, out var waitHandle)
				? waitHandle
				: Create(eventName);
		}

		/// <summary>
		/// Creates a manual-reset event that starts unsignaled, with full control for authenticated
		/// users. A failure is logged as fatal and rethrown.
		/// </summary>
		protected static EventWaitHandle Create(string eventName)
		{
			try
			{
				// Authenticated users / System can use this synchronization object, but not ANONYMOUS LOGON principal (guest accounts, some service / iis accounts)
				// For more information about wellKnownSidType see: https://docs.microsoft.com/en-us/windows/desktop/SecAuthZ/well-known-sids
				var securityPolicy = new EventWaitHandleAccessRule(
					new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, domainSid: null),
					EventWaitHandleRights.FullControl,
					AccessControlType.Allow);

				var eventSecurity = new EventWaitHandleSecurity();
				eventSecurity.AddAccessRule(securityPolicy);

				return new EventWaitHandle(
					initialState: false,
					EventResetMode.ManualReset,
					name: eventName,
					out _,
					eventSecurity);
			}
			catch (Exception ex)
			{
				Log.Fatal("Failed to create synchronization event '" + eventName + "' due to the exception.", ex);

				throw;
			}
		}
	}
}
