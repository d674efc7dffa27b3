/*
 * Builds interface proxies whose calls are forwarded, with retries, to API channels borrowed from
 * a pool. Each proxy call passes a disposed check and then the call interceptor. That interceptor
 * builds a retry policy for the invocation, picks a synchronous or task handler by return type,
 * and lets a call wrapper run the method on a channel. While the call runs, the channel is bound
 * to its invocation in channelsCurrentlyInUse. Success moves the channel to the proxy's own queue
 * for later calls, while errors, cancellation or a retry release it to the pool. Disposing hands
 * every held channel back to the pool.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Globalization;
using System.Threading.Tasks;
using ValteMex.Logging;
using Microsoft.Practices.TransientFaultHandling;
using Castle.DynamicProxy;

namespace ValteMex.ApiProxyFactory {
  /// <summary>
  /// Pairs an API implementation with the strategy that decides which of its exceptions may be
  /// retried; both are required, so null for either throws ArgumentNullException.
  /// </summary>
  public class ApiChannel<TApi>
  {
    public TApi Api { get; }
    public ITransientErrorDetectionStrategy TransientErrorDetectionStrategy { get; }

    public ApiChannel(TApi api, ITransientErrorDetectionStrategy transientErrorDetectionStrategy)
    {
      if ((object) api == null)
        throw new ArgumentNullException(nameof (api));
      if ((object) transientErrorDetectionStrategy == null)
        throw new ArgumentNullException(nameof (transientErrorDetectionStrategy));
      this.Api = api;
      this.TransientErrorDetectionStrategy = transientErrorDetectionStrategy;
    }
  }
}
namespace ValteMex.ApiProxyFactory {
  /// <summary>
  /// Owns the generated proxy for one TApi and one service descriptor and tracks the channels its
  /// calls use; the nested interceptors and strategy reach its private state directly.
  /// </summary>
  internal class ApiProxy<TApi, TServiceDescriptor> : IApiProxy<TApi>, IDisposable where TApi : class
  {
    private readonly IApiChannelPool<TServiceDescriptor> apiChannelPool;
    private readonly TServiceDescriptor serviceDescriptor;
    /// <summary>
    /// Channels that finished a call successfully; these are dequeued first, so the pool is asked
    /// only when this queue is empty.
    /// </summary>
    private readonly ConcurrentQueue<ApiChannel<TApi>> apiChannelCache;
    /// <summary>
    /// Channel bound to each running invocation; an entry stays across attempts until success, an
    /// error or a transient failure removes it.
    /// </summary>
    private readonly ConcurrentDictionary<IInvocation, ApiChannel<TApi>> channelsCurrentlyInUse;
    private bool isDisposed;
    private static readonly Log Log = new Log(("ApiProxy<" + typeof (TApi).Name + ", ") + typeof (TServiceDescriptor).Name + ">");

    public TApi Api { get; }

    public ApiProxy(
      IApiChannelPool<TServiceDescriptor> apiChannelPool,
      TServiceDescriptor serviceDescriptor,
      RetryStrategy retryStrategy,
      ProxyGenerator proxyGenerator)
    {
      this.apiChannelPool = apiChannelPool;
      this.serviceDescriptor = serviceDescriptor;
      this.apiChannelCache = new ConcurrentQueue<ApiChannel<TApi>>();
      this.channelsCurrentlyInUse = new ConcurrentDictionary<IInvocation, ApiChannel<TApi>>();
      // Castle runs interceptors in array order, so the disposed check comes before any channel
      // acquisition, and its Proceed hands control to the call interceptor.
      IInterceptor[] interceptorArray = new IInterceptor[2]
      {
        (IInterceptor) new ApiProxy<TApi, TServiceDescriptor>.DisposedCheckInterceptor(this),
        (IInterceptor) new ApiProxy<TApi, TServiceDescriptor>.ApiCallInterceptor(this, (Func<IInvocation, RetryPolicy>) (invocation =>
        {
          // A fresh policy per invocation lets its error strategy and Retrying handler know which
          // invocation's channel to judge and release.
          RetryPolicy retryPolicy = new RetryPolicy((ITransientErrorDetectionStrategy) new ApiProxy<TApi, TServiceDescriptor>.ApiChannelTransientErrorDetectionStrategy(this, invocation), retryStrategy);
          retryPolicy.Retrying += (EventHandler<RetryingEventArgs>) ((s, e) => this.RetryingHandler(s, e, invocation));
          return retryPolicy;
        }))
      };
      // Without a target, the generated methods do nothing beyond the interceptors; the last
      // interceptor never calls Proceed and supplies the return value itself.
      this.Api = proxyGenerator.CreateInterfaceProxyWithoutTarget<TApi>(interceptorArray);
      if (!ApiProxy<TApi, TServiceDescriptor>.Log.IsTraceEnabled)
        return;
      ApiProxy<TApi, TServiceDescriptor>.Log.TraceFormat("A proxy '" + apiChannelPool.FriendlyName + "' instance created.");
    }

    ~ApiProxy()
    {
      this.Dispose(false);
      GC.SuppressFinalize((object) this);
    }

    public void Dispose() => this.Dispose(true);

    private void Dispose(bool disposing)
    {
      if (ApiProxy<TApi, TServiceDescriptor>.Log.IsTraceEnabled)
        ApiProxy<TApi, TServiceDescriptor>.Log.Trace((object) ((disposing ? "Disposing" : "Finalizing") + " a proxy '" + this.apiChannelPool.FriendlyName + "'."));
      // In-use and cached channels are gathered into one list, and the in-use map is cleared so a
      // later TransientErrorDetected or ReleaseChannelIfNotDoneYet finds nothing to release a
      // second time.
      List<ApiChannel<TApi>> apiChannelList = new List<ApiChannel<TApi>>((IEnumerable<ApiChannel<TApi>>) this.channelsCurrentlyInUse.Values);
      this.channelsCurrentlyInUse.Clear();
      while (this.apiChannelCache.TryDequeue(out ApiChannel<TApi> cachedChannel))
        apiChannelList.Add(cachedChannel);
      foreach (ApiChannel<TApi> apiChannel in apiChannelList)
      {
        ApiProxy<TApi, TServiceDescriptor>.Log.TraceFormat("Releasing an API channel to a pool '{0}'.", (object) this.apiChannelPool.FriendlyName);
        // A failing release is logged and the loop continues, so one bad channel does not stop the
        // others from being returned.
        try
        {
          this.apiChannelPool.Release<TApi>(apiChannel, ApiChannelReleaseReason.ProxyDisposed);
        }
        catch (Exception ex)
        {
          if (ApiProxy<TApi, TServiceDescriptor>.Log.IsErrorEnabled)
            ApiProxy<TApi, TServiceDescriptor>.Log.Error((object) ("Releasing an API channel to a pool '" + this.apiChannelPool.FriendlyName + "' failed with an exception, a channel may have not been released properly and may leak now."), ex);
        }
      }
      // From here on, DisposedCheckInterceptor rejects every call with ObjectDisposedException.
      this.isDisposed = true;
    }

    /// <summary>
    /// Runs on the policy's Retrying event before the next attempt; releasing the failed channel
    /// makes the next attempt take another one from the cache or the pool.
    /// </summary>
    private void RetryingHandler(object sender, RetryingEventArgs e, IInvocation invocation)
    {
      this.TransientErrorDetected(invocation);
      if (!ApiProxy<TApi, TServiceDescriptor>.Log.IsErrorEnabled && !ApiProxy<TApi, TServiceDescriptor>.Log.IsDebugEnabled)
        return;
      TimeSpan retryDelay;
      // The strategy is asked again with the same count and exception only to pick the log level:
      // Debug while it still allows a retry, Error otherwise.
      if (((RetryPolicy) sender).RetryStrategy.GetShouldRetry()(e.CurrentRetryCount, e.LastException, out retryDelay))
      {
        if (!ApiProxy<TApi, TServiceDescriptor>.Log.IsDebugEnabled)
          return;
        ApiProxy<TApi, TServiceDescriptor>.Log.Debug((object) string.Format("Retrying calling an API channel from a pool '{0}' in {1} due to a transient error detected, retry #{2}. Details: {3}", (object) this.apiChannelPool.FriendlyName, (object) e.Delay, (object) e.CurrentRetryCount, (object) e.LastException.Message));
      }
      else
        ApiProxy<TApi, TServiceDescriptor>.Log.Error((object) string.Format("All #{0} retries calling an API channel from a pool '{1}' failed due to a transient error detected.", (object) e.CurrentRetryCount, (object) this.apiChannelPool.FriendlyName), e.LastException);
    }

    /// <summary>
    /// Prefers a channel from the proxy's queue and acquires from the pool only when that queue is
    /// empty; a null from the pool becomes an ApiProxyException.
    /// </summary>
    private ApiChannel<TApi> GetAcquiredApiChannel()
    {
      ApiChannel<TApi> apiChannel;
      if (this.apiChannelCache.TryDequeue(out apiChannel))
        return apiChannel;
      try
      {
        if (ApiProxy<TApi, TServiceDescriptor>.Log.IsTraceEnabled)
          ApiProxy<TApi, TServiceDescriptor>.Log.Trace((object) ("Acquiring an API channel from a pool '" + this.apiChannelPool.FriendlyName + "'."));
        ApiChannel<TApi> acquiredChannel = this.apiChannelPool.Acquire<TApi>(this.serviceDescriptor);
        if (acquiredChannel == null)
          throw new ApiProxyException("API channel pool returned null API channel.");
        return acquiredChannel;
      }
      catch (TransientApiProxyException)
      {
        // Transient acquisition errors pass through unchanged so the retry policy can treat them
        // as transient; an AggregateException hiding one is unwrapped to it below.
        throw;
      }
      catch (AggregateException ex) when (ex.GetBaseException() is TransientApiProxyException)
      {
        throw ex.GetBaseException();
      }
      catch (Exception ex)
      {
        if (ApiProxy<TApi, TServiceDescriptor>.Log.IsErrorEnabled)
          ApiProxy<TApi, TServiceDescriptor>.Log.Error((object) ("Acquiring an API channel from a pool '" + this.apiChannelPool.FriendlyName + "' failed with an exception."), ex);
        // Any other failure becomes a plain ApiProxyException, which the detection strategy treats
        // as not transient, so retrying stops.
        throw new ApiProxyException("Exception while acquiring API channel.", ex);
      }
    }

    private void TransientErrorDetected(IInvocation invocation)
    {
      ApiChannel<TApi> apiChannel;
      // TryRemove lets only one caller release a given binding; if the invocation holds no
      // channel, nothing is released.
      if (!this.channelsCurrentlyInUse.TryRemove(invocation, out apiChannel))
        return;
      try
      {
        ApiProxy<TApi, TServiceDescriptor>.Log.TraceFormat("Releasing an API channel to a pool '{0}' due to a transient error detected.", (object) this.apiChannelPool.FriendlyName);
        this.apiChannelPool.Release<TApi>(apiChannel, ApiChannelReleaseReason.TransientErrorDetected);
      }
      catch (Exception ex)
      {
        if (!ApiProxy<TApi, TServiceDescriptor>.Log.IsErrorEnabled)
          return;
        ApiProxy<TApi, TServiceDescriptor>.Log.Error((object) ("Releasing an API channel to a pool '" + this.apiChannelPool.FriendlyName + "' failed with an exception, a channel may have not been released properly and may leak now."), ex);
      }
    }

    /// <summary>
    /// Releases with ErrorDetected instead of caching; used when a call ends in an error that is
    /// not retried or in a cancelled task.
    /// </summary>
    private void ReleaseChannelIfNotDoneYet(IInvocation invocation)
    {
      ApiChannel<TApi> apiChannel;
      if (!this.channelsCurrentlyInUse.TryRemove(invocation, out apiChannel))
        return;
      try
      {
        ApiProxy<TApi, TServiceDescriptor>.Log.TraceFormat("Releasing an API channel to a pool '{0}' due to a error detected.", (object) this.apiChannelPool.FriendlyName);
        this.apiChannelPool.Release<TApi>(apiChannel, ApiChannelReleaseReason.ErrorDetected);
      }
      catch (Exception ex)
      {
        if (!ApiProxy<TApi, TServiceDescriptor>.Log.IsErrorEnabled)
          return;
        ApiProxy<TApi, TServiceDescriptor>.Log.Error((object) ("Releasing an API channel to a pool '" + this.apiChannelPool.FriendlyName + "' failed with an exception, a channel may have not been released properly and may leak now."), ex);
      }
    }

    /// <summary>
    /// If the invocation already holds a channel it is kept as is; otherwise one comes from
    /// GetAcquiredApiChannel, whose exceptions propagate and leave no entry behind.
    /// </summary>
    private ApiChannel<TApi> AcquireChannelFromCacheOrPool(IInvocation invocation) => this.channelsCurrentlyInUse.AddOrUpdate(invocation, (Func<IInvocation, ApiChannel<TApi>>) (_ => this.GetAcquiredApiChannel()), (Func<IInvocation, ApiChannel<TApi>, ApiChannel<TApi>>) ((_, current) => current));

    /// <summary>
    /// Moves the invocation's channel to the reuse queue; called only after the whole retried call
    /// succeeded.
    /// </summary>
    private void ReturnChannelBackToCache(IInvocation invocation)
    {
      ApiChannel<TApi> apiChannel;
      if (!this.channelsCurrentlyInUse.TryRemove(invocation, out apiChannel))
        return;
      this.apiChannelCache.Enqueue(apiChannel);
    }

    private class ApiChannelTransientErrorDetectionStrategy : 
      ITransientErrorDetectionStrategy
    {
      private readonly ApiProxy<TApi, TServiceDescriptor> apiProxy;
      private readonly IInvocation invocation;

      public ApiChannelTransientErrorDetectionStrategy(
        ApiProxy<TApi, TServiceDescriptor> apiProxy,
        IInvocation invocation)
      {
        this.apiProxy = apiProxy;
        this.invocation = invocation;
      }

      /// <summary>
      /// ApiProxyExceptions from this code are transient only when they are
      /// TransientApiProxyException; any other exception is judged by the strategy of the channel
      /// bound to this invocation.
      /// </summary>
      public bool IsTransient(Exception ex) => !(ex is ApiProxyException) ? this.apiProxy.channelsCurrentlyInUse[this.invocation].TransientErrorDetectionStrategy.IsTransient(ex) : ex is TransientApiProxyException;
    }

    private class DisposedCheckInterceptor : IInterceptor
    {
      private readonly ApiProxy<TApi, TServiceDescriptor> apiProxy;

      public DisposedCheckInterceptor(ApiProxy<TApi, TServiceDescriptor> apiProxy) => this.apiProxy = apiProxy;

      public void Intercept(IInvocation invocation)
      {
        if (this.apiProxy.isDisposed)
          throw new ObjectDisposedException("IApiProxy");
        invocation.Proceed();
      }
    }

    internal class ApiCallInterceptor : IInterceptor
    {
      /// <summary>
      /// Open generic HandleAsyncWithResult&lt;T&gt;, looked up once per closed ApiProxy type and
      /// closed over the task's result type in CreateHandler.
      /// </summary>
      private static readonly MethodInfo HandleAsyncWithResultMethodInfo = typeof (ApiProxy<TApi, TServiceDescriptor>.ApiCallInterceptor).GetMethod(nameof (HandleAsyncWithResult), BindingFlags.Instance | BindingFlags.NonPublic);
      private readonly ApiProxy<TApi, TServiceDescriptor> apiProxy;
      private readonly Func<IInvocation, RetryPolicy> retryPolicyFactory;
      /// <summary>
      /// Handlers are cached by return type, so the reflection in CreateHandler runs once per
      /// distinct return type.
      /// </summary>
      private readonly ConcurrentDictionary<Type, Action<IInvocation, RetryPolicy>> returnChannelHandlers = new ConcurrentDictionary<Type, Action<IInvocation, RetryPolicy>>();

      public ApiCallInterceptor(
        ApiProxy<TApi, TServiceDescriptor> apiProxy,
        Func<IInvocation, RetryPolicy> retryPolicyFactory)
      {
        this.apiProxy = apiProxy;
        this.retryPolicyFactory = retryPolicyFactory;
      }

      public void Intercept(IInvocation invocation)
      {
        if (ApiProxy<TApi, TServiceDescriptor>.Log.IsTraceEnabled)
          ApiProxy<TApi, TServiceDescriptor>.Log.Trace((object) string.Format("Calling '{0}' on the API channel from a pool '{1}'...", (object) invocation.Method, (object) this.apiProxy.apiChannelPool.FriendlyName));
        // A new policy for every call keeps retry state and event handlers from carrying over
        // between invocations.
        RetryPolicy retryPolicy = this.retryPolicyFactory(invocation);
        this.returnChannelHandlers.GetOrAdd(invocation.Method.ReturnType, new Func<Type, Action<IInvocation, RetryPolicy>>(this.CreateHandler))(invocation, retryPolicy);
      }

      private Action<IInvocation, RetryPolicy> CreateHandler(Type returnType)
      {
        // Example: void or int goes to HandleSync, Task goes to HandleAsync, and Task<string> goes
        // to HandleAsyncWithResult<string> bound to this instance; other Task-derived types also
        // take HandleAsync.
        if (!typeof (Task).IsAssignableFrom(returnType))
          return new Action<IInvocation, RetryPolicy>(this.HandleSync);
        return returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof (Task<>) ? (Action<IInvocation, RetryPolicy>) ApiProxy<TApi, TServiceDescriptor>.ApiCallInterceptor.HandleAsyncWithResultMethodInfo.MakeGenericMethod(returnType.GetGenericArguments()[0]).CreateDelegate(typeof (Action<IInvocation, RetryPolicy>), (object) this) : new Action<IInvocation, RetryPolicy>(this.HandleAsync);
      }

      /// <summary>
      /// The whole retried call runs inside EnsureChannelIsCachedBackOrReleased, so success caches
      /// the channel and a final error releases it.
      /// </summary>
      private void HandleSync(IInvocation invocation, RetryPolicy retryPolicy) => this.EnsureChannelIsCachedBackOrReleased(invocation, (Action) (() => retryPolicy.ExecuteAction(new Action(new ApiProxy<TApi, TServiceDescriptor>.ApiCallInterceptor.CallWrapper(invocation, this.apiProxy).Execute))));

      private void HandleAsync(IInvocation invocation, RetryPolicy retryPolicy)
      {
        Task task = retryPolicy.ExecuteAsync(new Func<Task>(new ApiProxy<TApi, TServiceDescriptor>.ApiCallInterceptor.CallWrapper(invocation, this.apiProxy).ExecuteAsync));
        // Cleanup runs after the retried task ends. A cancelled task skips the continuation; its
        // channel is released to the pool separately, and the returned task is itself cancelled.
        task.ContinueWith((Action<Task>) (t => this.apiProxy.ReleaseChannelIfNotDoneYet(invocation)), TaskContinuationOptions.OnlyOnCanceled);
        // The caller receives this continuation, not the retried task; rethrowing the innermost
        // exception lets awaiting it surface the API's own error.
        invocation.ReturnValue = (object) task.ContinueWith((Action<Task>) (t => this.EnsureChannelIsCachedBackOrReleased(invocation, (Action) (() =>
        {
          if (t.Exception != null)
            throw t.Exception.GetBaseException();
        }))), TaskContinuationOptions.NotOnCanceled);
      }

      private void HandleAsyncWithResult<T>(IInvocation invocation, RetryPolicy retryPolicy)
      {
        Task<T> task = retryPolicy.ExecuteAsync<T>(new Func<Task<T>>(new ApiProxy<TApi, TServiceDescriptor>.ApiCallInterceptor.CallWrapper(invocation, this.apiProxy).ExecuteAsync<T>));
        // As in HandleAsync, a cancelled task skips the continuation below, so its channel is
        // released here.
        task.ContinueWith((Action<Task<T>>) (t => this.apiProxy.ReleaseChannelIfNotDoneYet(invocation)), TaskContinuationOptions.OnlyOnCanceled);
        // t.Result is read only after the exception check has passed, so by then the task has
        // completed successfully and reading it neither blocks nor throws.
        invocation.ReturnValue = (object) task.ContinueWith<T>((Func<Task<T>, T>) (t =>
        {
          this.EnsureChannelIsCachedBackOrReleased(invocation, (Action) (() =>
          {
            if (t.Exception != null)
              throw t.Exception.GetBaseException();
          }));
          return t.Result;
        }), TaskContinuationOptions.NotOnCanceled);
      }

      /// <summary>
      /// Runs the action. On success the channel goes back to the proxy's queue; on any exception
      /// it is released to the pool and the exception is rethrown unchanged.
      /// </summary>
      private void EnsureChannelIsCachedBackOrReleased(IInvocation invocation, Action action)
      {
        bool failed = false;
        try
        {
          action();
          this.apiProxy.ReturnChannelBackToCache(invocation);
        }
        catch
        {
          failed = true;
          throw;
        }
        finally
        {
          if (failed)
            this.apiProxy.ReleaseChannelIfNotDoneYet(invocation);
        }
      }

      /// <summary>
      /// Performs one attempt: it binds or reuses a channel for the invocation and invokes the
      /// intercepted method on that channel's API with the original arguments.
      /// </summary>
      private class CallWrapper
      {
        private readonly IInvocation invocation;
        private readonly ApiProxy<TApi, TServiceDescriptor> apiProxy;

        public CallWrapper(
          IInvocation invocation,
          ApiProxy<TApi, TServiceDescriptor> apiProxy)
        {
          this.invocation = invocation;
          this.apiProxy = apiProxy;
        }

        public void Execute()
        {
          try
          {
            // The result lands in invocation.ReturnValue: the final value for synchronous methods
            // and the channel's task for async ones.
            this.invocation.ReturnValue = this.invocation.Method.Invoke((object) this.apiProxy.AcquireChannelFromCacheOrPool(this.invocation).Api, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, (Binder) null, this.invocation.Arguments, (CultureInfo) null);
          }
          catch (TargetInvocationException ex)
          {
            // The exception is unwrapped so the retry strategy and the caller see the API's own
            // exception rather than the reflection wrapper.
            throw ex.InnerException;
          }
        }

        /// <summary>
        /// Synchronous failures, including channel acquisition errors, become faulted tasks so the
        /// async retry policy handles them like failed tasks.
        /// </summary>
        public Task ExecuteAsync()
        {
          try
          {
            this.Execute();
            return (Task) this.invocation.ReturnValue;
          }
          catch (Exception ex)
          {
            return Task.FromException(ex);
          }
        }

        public Task<T> ExecuteAsync<T>()
        {
          try
          {
            this.Execute();
            return (Task<T>) this.invocation.ReturnValue;
          }
          catch (Exception ex)
          {
            return Task.FromException<T>(ex);
          }
        }
      }
    }
  }
}
namespace ValteMex.ApiProxyFactory {
  [Serializable]
  public class ApiProxyException : Exception
  {
    public ApiProxyException()
    {
    }

    public ApiProxyException(string message)
      : base(message)
    {
    }

    public ApiProxyException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    protected ApiProxyException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
namespace ValteMex.ApiProxyFactory {
  /// <summary>
  /// Creates proxies over a single channel pool; the ProxyGenerator is static, so all factories
  /// with the same TServiceDescriptor share one.
  /// </summary>
  public class ApiProxyFactory<TServiceDescriptor> : IApiProxyFactory<TServiceDescriptor>
  {
    private static readonly ProxyGenerator ProxyGenerator = new ProxyGenerator(true);
    private readonly IApiChannelPool<TServiceDescriptor> _pool;

    public ApiProxyFactory(IApiChannelPool<TServiceDescriptor> pool)
    {
      if (pool == null)
        throw new ArgumentNullException(nameof (pool));
      this._pool = pool;
    }

    public IApiProxy<TApi> Create<TApi>(
      TServiceDescriptor serviceDescriptor,
      RetryStrategy retryStrategy)
      where TApi : class
    {
      if ((object) serviceDescriptor == null)
        throw new ArgumentNullException(nameof (serviceDescriptor));
      if ((object) retryStrategy == null)
        throw new ArgumentNullException(nameof (retryStrategy));
      Type type = typeof (TApi);
      // CreateInterfaceProxyWithoutTarget needs an interface, so other types are rejected up front
      // with ArgumentOutOfRangeException.
      if (!type.IsInterface)
        throw new ArgumentOutOfRangeException("TApi", (object) type, "Interface type expected.");
      return (IApiProxy<TApi>) new ApiProxy<TApi, TServiceDescriptor>(this._pool, serviceDescriptor, retryStrategy, ApiProxyFactory<TServiceDescriptor>.ProxyGenerator);
    }
  }
}
namespace ValteMex.ApiProxyFactory {
  internal class EndpointDescriptorEqualityComparer : IEqualityComparer<IEndpointDescriptor>
  {
    /// <summary>
    /// Null equals only null; otherwise the descriptor's own Equals decides.
    /// </summary>
    public bool Equals(IEndpointDescriptor x, IEndpointDescriptor y) => x == null ? y == null : x.Equals(y);

    /// <summary>
    /// Every descriptor hashes to 0, so hash-based collections using this comparer decide entirely
    /// by Equals.
    /// </summary>
    public int GetHashCode(IEndpointDescriptor obj) => 0;
  }
}
