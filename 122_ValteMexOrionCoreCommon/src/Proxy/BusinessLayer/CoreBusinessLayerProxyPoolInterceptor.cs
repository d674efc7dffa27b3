/*
 * A Castle interceptor that runs each business-layer call on a pooled WCF channel and retries
 * transient failures. Intercept makes up to three attempts, and before the last one it resets the
 * proxy's channel factory. On each attempt, CallMethodWithPool works out the endpoint from the
 * proxy's host, port, binding and send timeout. It pops an idle channel for that endpoint or
 * creates one, runs the call, then returns a still-usable channel to the pool if there is room,
 * and disposes it otherwise.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;

using Castle.DynamicProxy;

using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Logging;
using System.Collections.Concurrent;
using System.Linq;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
	public class CoreBusinessLayerProxyPoolInterceptor : IInterceptor
	{
		private static Log _log = new Log();
        /// <summary>
        /// Buffered binding used when the target proxy has none of its own.
        /// </summary>
        private static readonly Binding DefaultBinding = CoreBusinessLayerProxy.GetBindingForTransferMode(TransferModeEnum.Buffered);
        private readonly int poolSize = 0;

		public CoreBusinessLayerProxyPoolInterceptor(int poolSize)
            : this(poolSize, true)
        {
        }

        private readonly bool throwWcfError;
        /// <summary>
        /// Total number of attempts per call, counting the first.
        /// </summary>
        int retryCount = 3;

        public CoreBusinessLayerProxyPoolInterceptor(int poolSize, bool throwWcfError)
        {
            this.poolSize = poolSize;
            this.throwWcfError = throwWcfError;
        }

        private bool IsValid(IClientChannel clientChannel)
        {
            // Treats a channel as reusable unless it is null, faulted, closed or closing; Created,
            // Opening and Opened all count as usable.
            if (clientChannel == null || clientChannel.State == CommunicationState.Faulted ||clientChannel.State == CommunicationState.Closed
                   || clientChannel.State == CommunicationState.Closing)
            {
                return false;
            }

            return true;
        }

        private void DisposeChannel(IClientChannel clientChannel)
        {
            try
            {
                // Usable channels are disposed normally; other channels, and any whose disposal
                // throws, are aborted instead.
                if (this.IsValid(clientChannel))
                {
                    clientChannel.Dispose();
                }
                else
                {
                    clientChannel.Abort();
                }
            }
            catch (Exception)
            {
                if (clientChannel != null)
                {
                    clientChannel.Abort();
                }
            }
        }

        private void CallMethodWithPool(IInvocation invocation)
        {
            ICoreBusinessLayer coreConnection = null;
            CoreBusinessLayerProxy clo = invocation.InvocationTarget as CoreBusinessLayerProxy;

            try
            {
                // Empty Host or Port means the local machine and the default port "17777"; the
                // same defaults are applied again in finally to rebuild the pool key.
                string host = !string.IsNullOrEmpty(clo.Host) ? clo.Host : Environment.MachineName;
                string port = !string.IsNullOrEmpty(clo.Port) ? clo.Port : "17777";
                Binding bind = clo.Binding ?? DefaultBinding;
                if (clo.SendTimeout != null)
                {
                    // A send timeout produces a CustomBinding copy with that SendTimeout, so
                    // channels with different timeouts are never mixed.
                    bind = new CustomBinding(bind) { SendTimeout = clo.SendTimeout.Value };
                }

                // Stored back on the target so finally computes the same endpoint URI and pool
                // key.
                clo.Binding = bind;

                string uri = CoreBusinessLayerProxy.GetEndpointAddress(host, port, bind).Uri.ToString();

                // The key is the endpoint URI plus the timeout text. With a one-minute timeout it
                // is the URI followed by "00:01:00"; without a timeout it is the URI alone.
                if(!CoreBLWCFConnectionPool.Instance.GetOrCreate(GetConnectionPoolKey(uri, clo.SendTimeout)).TryPop(out coreConnection))
                {
                    coreConnection = clo.CreateWCFChannel(throwWcfError);
                }

                // A pooled channel may have faulted or closed while idle, so it is replaced before
                // use.
                if (this.IsValid(coreConnection as IClientChannel) == false)
                {
                    if (coreConnection != null)
                    {
                        DisposeChannel(coreConnection as IClientChannel);
                    }

                    coreConnection = null;
                    coreConnection = clo.CreateWCFChannel(throwWcfError);
                }

                // Gives the target the chosen channel, so Proceed runs the call on it.
                clo.CoreBusinessLayer = coreConnection;
                invocation.Proceed();
            }
            catch (MessageSecurityException)
            {
                // On security, endpoint or null-reference failures, the channel factory is reset
                // and the channel is dropped. Setting it to null keeps finally from pooling it.
                // The exception is rethrown so Intercept can decide whether to retry.
                clo.ResetChannelFactory();
                if (coreConnection != null)
                {
                    DisposeChannel(coreConnection as IClientChannel);
                    coreConnection = null;
                }
                throw;
            }
            catch (EndpointNotFoundException)
            {
                clo.ResetChannelFactory();
                if (coreConnection != null)
                {
                    DisposeChannel(coreConnection as IClientChannel);
                    coreConnection = null;
                }
                throw;
            }
            catch (NullReferenceException)
            {
                clo.ResetChannelFactory();
                if (coreConnection != null)
                {
                    DisposeChannel(coreConnection as IClientChannel);
                    coreConnection = null;
                }
                throw;
            }
            finally
            {
                // Runs after success and after any other exception, so every channel still held is
                // either pooled or disposed.
                if (coreConnection != null)
                {
                    if (this.IsValid(coreConnection as IClientChannel))
                    {
                        string host = !string.IsNullOrEmpty(clo.Host) ? clo.Host : Environment.MachineName;
                        string port = !string.IsNullOrEmpty(clo.Port) ? clo.Port : "17777";
                        Binding bind = clo.Binding ?? CoreBusinessLayerProxy.GetBindingForTransferMode(TransferModeEnum.Buffered);
                        string uri = CoreBusinessLayerProxy.GetEndpointAddress(host, port, bind).Uri.ToString();
                        var concurrentStack = CoreBLWCFConnectionPool.Instance.GetOrCreate(GetConnectionPoolKey(uri, clo.SendTimeout));
                        // Keeps at most poolSize idle channels per key; any extra channel is
                        // disposed.
                        if (concurrentStack.Count < this.poolSize)
                        {
                            concurrentStack.Push(coreConnection);
                        }
                        else
                        {
                            DisposeChannel(coreConnection as IClientChannel);
                        }
                    }
                    else
                    {
                        DisposeChannel(coreConnection as IClientChannel);
                    }
                }
            }
        }

        private string GetConnectionPoolKey(string uri, TimeSpan? sendTimeout)
        {
            // An absent timeout adds nothing, so proxies without a timeout share the plain URI
            // key.
            return uri + (sendTimeout.HasValue ? sendTimeout.ToString() : string.Empty);
        }


        public void Intercept(IInvocation invocation)
        {
            // Dispose runs directly on the target, without the pool and without retries.
            if (invocation.Method != null && !string.IsNullOrEmpty(invocation.Method.Name) && String.Compare(invocation.Method.Name, "Dispose", StringComparison.Ordinal) == 0)
            {
                invocation.Proceed();
                return;
            }

            for (int i = 1; i <= retryCount; i++)
            {
                try
                {
                    // On the third attempt the channel factory is reset first, so the final try
                    // uses a fresh factory.
                    if (i == retryCount)
                    {
                        _log.DebugFormat("{0} th attempt to call coreBLProxy, therefore will try to reset channelFactory.", i);
                        (invocation.InvocationTarget as CoreBusinessLayerProxy).ResetChannelFactory();
                    }

                    // Returning normally reaches the break below and ends the loop.
                    CallMethodWithPool(invocation);
                }
                catch (FaultException)
                {
                    // throw FaultException immediately, because it might contain additional information from ExceptionDetail class
                    throw;
                }
                catch (Exception ex)
                {
                    // Transient failures are retried until the last attempt, where they are
                    // rethrown. For example, a timeout on attempt 1 and a communication error on
                    // attempt 2 lead to attempt 3 after a factory reset. FaultException is caught
                    // earlier so that this CommunicationException test never retries it.
                    if (ex is TimeoutException
                        || ex is CommunicationException
                        || ex is SerializationException
                        || ex is EndpointNotFoundException 
                        || ex is NullReferenceException)
                    {
                        // try again (retry). This is because the service could still be working on an existing request.
                        if (i == retryCount)
                        {
                            throw;
                        }
                    }
                    else
                    {
                        // Any other exception type is not retried.
                        throw;
                    }

                    continue;
                }

                break;
            }
        }
    }
}
