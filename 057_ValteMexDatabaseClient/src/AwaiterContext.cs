/*
 * Provides an awaitable that moves the rest of an async method onto the thread pool unless it is
 * already running there. Awaiting Yield() first asks IsCompleted, and a true result continues
 * inline. Otherwise the compiler passes the continuation to OnCompleted or UnsafeOnCompleted. Both
 * queue it through the cached CallContinue delegate, whose ContinueOnCompleted casts the state
 * back to an Action and runs it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Database.Client;

#nullable enable

internal static class AwaiterContext
{
	public static AwaiterContextYield Yield(bool force = false) => new (force);

	[SecuritySafeCritical]
	private static readonly WaitCallback CallContinue = ContinueOnCompleted;

	[SecuritySafeCritical]
	private static void ContinueOnCompleted(object? continuation) => ((Action) continuation!)();

	[ExcludeFromCodeCoverage]
	[SecurityCritical]
	private struct SynchronizationContextSuppressor: IDisposable
	{
		private SynchronizationContext? Original;

		[SecurityCritical]
		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
		public SynchronizationContextSuppressor(bool none)
		{
			// Remembers the current context and clears it only when one is set, so Dispose
			// restores it only in that case.
			if ((Original = SynchronizationContext.Current) is not null)
				SynchronizationContext.SetSynchronizationContext(null);
		}

		[SecurityCritical]
		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
		public void Dispose()
		{
			if (Original is not null)
				SynchronizationContext.SetSynchronizationContext(Original);
		}
	}

	public readonly struct AwaiterContextYield : ICriticalNotifyCompletion
	{
		private readonly bool ForceYield;

		public bool IsCompleted => CanCompleteInline();

		internal AwaiterContextYield(bool force = false) => ForceYield = force;

		public AwaiterContextYield GetAwaiter() => this;

		public void GetResult() { /* no result */ }

		[SecuritySafeCritical]
		public void OnCompleted(Action continuation)
		{
			// The caller's SynchronizationContext is cleared while the work item is queued and is
			// restored by Dispose when the method returns.
			using var suppressor = new SynchronizationContextSuppressor(none: false);
			ThreadPool.QueueUserWorkItem(CallContinue, continuation);
		}

		[SecuritySafeCritical]
		public void UnsafeOnCompleted(Action continuation)
		{
			// Unlike OnCompleted, this queues without flowing the ExecutionContext and leaves the
			// SynchronizationContext untouched.
			ThreadPool.UnsafeQueueUserWorkItem(CallContinue, continuation);
		}

		private bool CanCompleteInline()
		{
			// Inline completion needs all four conditions. For example, force set to true, a
			// thread that is not a pool thread, a non-default TaskScheduler or any
			// SynchronizationContext each make the awaiter queue instead.
			return !ForceYield
			       && Thread.CurrentThread.IsThreadPoolThread
			       && ReferenceEquals(TaskScheduler.Current, TaskScheduler.Default)
			       && SynchronizationContext.Current is null;
		}
	}
}
