using System;
using System.Threading.Tasks;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// The async channel-holder boundary
    /// </summary>
    public interface IChannelProxyAsync<T> : IChannelProxy<T>, IDisposable
    {
        /// <summary>
        /// Accesses the channel to perform a callback async
        /// </summary>
        Task<TResult> InvokeAsync<TResult>(Func<T, Task<TResult>> fnc);

        /// <summary>
        /// Accesses the channel to perform a callback async
        /// </summary>
        Task InvokeAsync(Func<T, Task> fnc);

        /// <summary>
        /// Accesses the channel to perform a callback async
        /// </summary>
        Task<TResult> InvokeAsync<TResult>(Func<T, Task<TResult>> fnc, ChannelProxyBehavior behavior);

        /// <summary>
        /// Accesses the channel to perform a callback async
        /// </summary>
        Task InvokeAsync(Func<T, Task> fnc, ChannelProxyBehavior behavior);
    }
}
