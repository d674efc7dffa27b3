/*
 * Event data pairing a FastBitUpdateQuery with an Exception, both settable.
 */
using System;

using ValteMex.Netflow.FastBit.Contract;

namespace ValteMex.Netflow.FastBit.Client.Updating {
    public class TransactionErrorEventArgs : EventArgs {
        public FastBitUpdateQuery Query { get; set; }
        public Exception Exception { get; set; }
    }
}
