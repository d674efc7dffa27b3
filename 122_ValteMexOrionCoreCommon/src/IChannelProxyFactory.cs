/*
 * Creates channels of type T, checks whether one is still valid, and disposes them.
 */
using System;

namespace ValteMex.Orion.Core.Common
{
    public interface IChannelProxyFactory<T> : IDisposable
    {
        T Create();
        bool IsValid(T channel);
        void DisposeChannel(T channel);
    }
}
