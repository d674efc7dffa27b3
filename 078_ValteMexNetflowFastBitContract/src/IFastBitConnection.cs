/*
 * Disposable connection contract: open with or without updates, close, report ConnectionState, and
 * expose the server service wrapper.
 */
using System;
using System.Data;

namespace ValteMex.Netflow.FastBit.Contract
{
    public interface IFastBitConnection : IDisposable
    {
        void Open();
        void Open(bool withUpdates);
        void Close();
        ConnectionState State { get; }
        FastBitServerServiceWrapper ServerService { get;}
    }
}
