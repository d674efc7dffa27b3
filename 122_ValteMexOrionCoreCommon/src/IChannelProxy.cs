/*
 * Wraps a channel of type T made by its factory; callers run an action or a function against it,
 * optionally with a behavior, and dispose the wrapper afterwards.
 */
using System;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common
{
    public interface IChannelProxy<T> : IDisposable
    {
        IChannelProxyFactory<T> Factory { get; }

        void Invoke(Action<T> action);
        void Invoke(Action<T> action, ChannelProxyBehavior behavior);

        TResult Invoke<TResult>(Func<T, TResult> fnc);
        TResult Invoke<TResult>(Func<T, TResult> fnc, ChannelProxyBehavior behavior);
    }
}
