using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Keeps a pool of up to poolSize channels made by the factory and runs calls on them. A call
    /// that fails with a communication error or a time-out drops its channel and is retried on a
    /// new one, retryCount times, RetryDelayMilliseconds apart, unless it asks SkipReconnecting.
    /// Faults the service sends back (FaultException) are passed to the caller as they are.
    /// </summary>
    public class ChannelProxy<T> : IChannelProxyAsync<T>
    {
        private static readonly Log log = new Log();

        private readonly IChannelProxyFactory<T> factory;
        private readonly Stack<T> idle = new Stack<T>();
        private readonly SemaphoreSlim slots;
        private int retryCount;
        private bool disposed;

        public ChannelProxy(IChannelProxyFactory<T> factory, int poolSize = 1, int retryCount = 1)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");
            if (poolSize < 0)
                throw new ArgumentOutOfRangeException("poolSize");
            if (poolSize == 0)
                poolSize = 1; // callers that give no size pass 0: the default pool size

            this.factory = factory;
            this.retryCount = Math.Max(0, retryCount);
            slots = new SemaphoreSlim(poolSize, poolSize);
        }

        public IChannelProxyFactory<T> Factory => factory;

        public ChannelProxyBehavior DefaultBehavior { get; set; }

        /// <summary>How many times a failed call is retried on a new channel.</summary>
        public int RetryCount
        {
            get { return retryCount; }
            set { retryCount = Math.Max(0, value); }
        }

        /// <summary>How long to wait before a failed call is retried on a new channel.</summary>
        public int RetryDelayMilliseconds { get; set; }

        /// <summary>How long a call waits for a pooled channel before it opens an extra one.</summary>
        public int PoolWaitMilliseconds { get; set; } = 30 * 1000;

        public void Invoke(Action<T> action)
        {
            Invoke(action, ChannelProxyBehavior.WithBaseBehavior);
        }

        public void Invoke(Action<T> action, ChannelProxyBehavior behavior)
        {
            Invoke<object>(channel => { action(channel); return null; }, behavior);
        }

        public TResult Invoke<TResult>(Func<T, TResult> fnc)
        {
            return Invoke(fnc, ChannelProxyBehavior.WithBaseBehavior);
        }

        public TResult Invoke<TResult>(Func<T, TResult> fnc, ChannelProxyBehavior behavior)
        {
            return InvokeAsync(channel => Task.FromResult(fnc(channel)), behavior).GetAwaiter().GetResult();
        }

        public Task<TResult> InvokeAsync<TResult>(Func<T, Task<TResult>> fnc)
        {
            return InvokeAsync(fnc, ChannelProxyBehavior.WithBaseBehavior);
        }

        public Task InvokeAsync(Func<T, Task> fnc)
        {
            return InvokeAsync(fnc, ChannelProxyBehavior.WithBaseBehavior);
        }

        public Task InvokeAsync(Func<T, Task> fnc, ChannelProxyBehavior behavior)
        {
            return InvokeAsync<object>(async channel => { await fnc(channel).ConfigureAwait(false); return null; }, behavior);
        }

        public async Task<TResult> InvokeAsync<TResult>(Func<T, Task<TResult>> fnc, ChannelProxyBehavior behavior)
        {
            if (disposed)
                throw new ObjectDisposedException(GetType().Name);

            var effective = (behavior & ChannelProxyBehavior.WithoutBaseBehavior) != 0 ? behavior : behavior | DefaultBehavior;
            bool reconnect = (effective & ChannelProxyBehavior.SkipReconnecting) == 0;

            for (int attempt = 0; ; attempt++)
            {
                bool pooled = AcquireSlot(effective);
                T channel = default(T);
                bool healthy = false;
                try
                {
                    channel = TakeChannel();
                    TResult result = await fnc(channel).ConfigureAwait(false);
                    healthy = true;
                    return result;
                }
                catch (Exception ex) when (IsChannelFailure(ex) && reconnect && attempt < retryCount)
                {
                    log.WarnFormat("Call on channel {0} failed, reconnecting ({1} of {2}): {3}", typeof(T).Name, attempt + 1, retryCount, ex.Message);
                }
                catch (FaultException)
                {
                    // The channel delivered the service's fault and stays usable.
                    healthy = true;
                    throw;
                }
                finally
                {
                    ReturnChannel(channel, healthy);
                    if (pooled)
                        slots.Release();
                }

                if (RetryDelayMilliseconds > 0)
                    await Task.Delay(RetryDelayMilliseconds).ConfigureAwait(false);
            }
        }

        private static bool IsChannelFailure(Exception ex)
        {
            return !(ex is FaultException) && (ex is CommunicationException || ex is TimeoutException);
        }

        private bool AcquireSlot(ChannelProxyBehavior behavior)
        {
            if ((behavior & ChannelProxyBehavior.PoolWaitNoFailover) != 0)
            {
                slots.Wait();
                return true;
            }
            // After the wait the call goes on with an extra channel, outside the pool.
            return slots.Wait(PoolWaitMilliseconds);
        }

        private T TakeChannel()
        {
            lock (idle)
            {
                while (idle.Count > 0)
                {
                    T channel = idle.Pop();
                    if (factory.IsValid(channel))
                        return channel;
                    factory.DisposeChannel(channel);
                }
            }
            return factory.Create();
        }

        private void ReturnChannel(T channel, bool healthy)
        {
            if (channel == null)
                return;

            if (healthy && !disposed && factory.IsValid(channel))
            {
                lock (idle)
                    idle.Push(channel);
                return;
            }

            try
            {
                factory.DisposeChannel(channel);
            }
            catch (Exception ex)
            {
                log.Debug("Disposing a failed channel threw", ex);
            }
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;

            lock (idle)
            {
                while (idle.Count > 0)
                {
                    try
                    {
                        factory.DisposeChannel(idle.Pop());
                    }
                    catch (Exception ex)
                    {
                        log.Debug("Disposing a pooled channel threw", ex);
                    }
                }
            }
            factory.Dispose();
        }
    }
}
