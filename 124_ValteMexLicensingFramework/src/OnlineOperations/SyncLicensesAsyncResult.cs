/*
 * Implements IAsyncResult around a manual-reset event. Setting IsCompleted to true signals
 * AsyncWaitHandle and releases anyone waiting on it. Setting it to false resets the event, so
 * later waits block again. AsyncState is always null, and CompletedSynchronously and Cancel are
 * plain settable flags with no logic behind them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace ValteMex.Licensing.Framework.OnlineOperations
{
    /// <summary>
    /// For internal use
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SyncLicensesAsyncResult : IAsyncResult
    {
        /// <summary>
        /// Starts unsignalled, so a wait on AsyncWaitHandle blocks until IsCompleted is first set
        /// to true.
        /// </summary>
        private readonly ManualResetEvent handle = new ManualResetEvent(false);

        /// <inheritdoc />
        public bool IsCompleted
        {
            get
            {
                return this.isCompleted;
            }

            // For internal use only.
            set
            {
                this.isCompleted = value;

                if (value)
                {
                    this.handle.Set();
                }
                else
                {
                    this.handle.Reset();
                }
            }
        }

        /// <inheritdoc />
        public WaitHandle AsyncWaitHandle => this.handle;

        /// <inheritdoc />
        public object AsyncState => null;

        /// <inheritdoc />
        public bool CompletedSynchronously { get; set; }

        /// <summary>
        /// For internal use.
        /// </summary>
        public bool Cancel { get; set; }

        private bool isCompleted;
    }
}
