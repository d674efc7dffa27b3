using System;

namespace ValteMex.Netflow.FastBit.Client.Updating
{
    /// <summary>
    /// Event arguments for <see cref="UpdateManager"/> events.
    /// </summary>
    public class TransactionExecuteEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the update query.
        /// </summary>
        public FastBitUpdateQuery Query { get; set; }
    }
}
