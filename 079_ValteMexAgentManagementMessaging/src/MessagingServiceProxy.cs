/*
 * Wraps a WCF duplex net.tcp channel to the messaging service and keeps it usable: construction
 * connects at once, and a failed connect or a Faulted channel starts a single background loop that
 * retries at a fixed interval until it connects, Close is called or the proxy is disposed. Each
 * successful connect builds a new channel factory and channel, starts a keep-alive loop, and
 * replays every subscriber held in _subscribers, so subscriptions survive reconnects. Every
 * service call goes through MakeCall, which checks the connection, reports failures to the
 * optional delegate and maps known fault types to typed exceptions. Incoming messages arrive on
 * the nested Callback, which routes them to subscribers by recipient id.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Logging;
using ValteMex.AgentManagement.Messaging.Contract.Exceptions;
using ValteMex.AgentManagement.Messaging.Contract.Subscriptions;
using ValteMex.Orion.Channels.Security;
using ValteMex.Orion.Security;

namespace ValteMex.AgentManagement.Messaging.Contract
{
    /// <summary>
    /// Proxy class for the messaging service. All messaging service clients should use this proxy class as only this class
    /// takes care about automatic reconnection to messaging service if connection is lost. 
    /// 
    /// This class is completely thread-safe.
    /// </summary>
    public partial class MessagingServiceProxy : IMessagingServiceProxy, IMessagingService2, IMessagingService, IDisposable
    {
        /// <summary>
        /// Used by both public constructors, so they always target a service on the local machine
        /// with a 10 second reconnection interval and certificate authentication.
        /// </summary>
        internal const string DefaultEndpointAddress = "net.tcp://localhost:17777/ValteMex/AgentManagement/Messaging";

        #region Public constructors and public nested types
        /// <summary>
        /// Constructor. Uses default ThePipe address.
        /// </summary>
        public MessagingServiceProxy()
            : this(null)
        {
        }

        /// <summary>
        /// Receives every exception MakeCall catches before it is rethrown or translated; it runs
        /// on whichever thread made the call, including keep-alive and reconnection work.
        /// </summary>
        public delegate void HandleServiceException(Exception ex);

        /// <summary>
        /// Constructor. Uses default ThePipe address.
        /// </summary>
        /// <param name="exceptionDelegate"></param>
        public MessagingServiceProxy(HandleServiceException exceptionDelegate)
            : this(DefaultEndpointAddress, TimeSpan.FromSeconds(10), true)
        {
            // Assigned only after the chained constructor has returned, and that constructor
            // already runs Connect, so a MakeCall failure during the first connect is not passed
            // to this delegate.
            _exceptionDelegate = exceptionDelegate;
        }
        #endregion

        #region Internal constructor
        /// <summary>
        /// Internal constructor.
        /// </summary>
        /// <param name="serviceAddress">Full the pipe address.</param>
        /// <param name="reconnectionInterval">Reconnection interval.</param>
        /// <param name="useCertificateAuthentication">Uses additional certificate authentication of the client.</param>
        internal MessagingServiceProxy(string serviceAddress, TimeSpan reconnectionInterval, bool useCertificateAuthentication = true) :
            this(serviceAddress, reconnectionInterval, useCertificateAuthentication, null, -1)
        {
        }
        #endregion

        #region Internally defined events
        /// <summary>
        /// Raised after each successful connect, reconnects included, on the connecting thread and
        /// outside the channel lock.
        /// </summary>
        internal event EventHandler Connected;
        /// <summary>
        /// Raised by Close and when the channel faults; on a fault it is raised before reconnection
        /// is queued.
        /// </summary>
        internal event EventHandler Disconnected;
        #endregion

        #region Full constructor
        /// <summary>
        /// Stores the settings, picks the keep-alive interval, then connects synchronously. An
        /// unreachable service does not make it throw, because ConnectInternal catches connection
        /// errors and Connect falls back to background retries.
        /// </summary>
        internal MessagingServiceProxy(string serviceAddress, TimeSpan reconnectionInterval, bool useCertificateAuthentication, 
            ICertificateProvider certificateProvider = null, long keepAliveInterval = -1)
        {
            _endpointAddress = serviceAddress;
            _callback = new Callback(this);
            _reconnectionInterval = reconnectionInterval;
            _useCertificateAuthentication = useCertificateAuthentication;
            _certificateProvider = certificateProvider;
            // A non-negative argument is milliseconds: 30000 gives 30 seconds, and 0 disables
            // keep-alive because SendKeepAlive returns at once for a zero interval. The default -1
            // reads app settings instead.
            if (keepAliveInterval >= 0)
            {
                _keepAliveTimerInterval = TimeSpan.FromMilliseconds(keepAliveInterval);
            }
            else
            {
                ReadConfiguration();
            }
            // _callback must already exist here, because MakeNetTcpChannelFactory hands it to the
            // duplex channel factory.
            Connect();
        }

        /// <summary>
        /// Checks AppSettings section of the config for <see cref="_keepAliveTimerInterval"/>
        /// </summary>
        private void ReadConfiguration()
        {
            // Defaults
            _keepAliveTimerInterval = TimeSpan.FromMinutes(5);
            
            // The value goes through TimeSpan.Parse, so "00:01:30" gives 90 seconds, a bare "2"
            // means two days, and "0" disables keep-alive. An unparsable value lands in the catch
            // and leaves the five-minute default set above.
            try
            {
                var intervalStr = ConfigurationManager.AppSettings.Get("MessagingServiceClientKeepAliveInterval");
                if (string.IsNullOrEmpty(intervalStr))
                {
                    _log.Info($"Application settings key '{"MessagingServiceClientKeepAliveInterval"}' does not exist. Using default value for {nameof(_keepAliveTimerInterval)} = '{_keepAliveTimerInterval}'");
                    return;
                }

                _keepAliveTimerInterval = TimeSpan.Parse(intervalStr); 
            }
            catch (Exception e)
            {
                _log.Warn($"Failed to read MessagingService configuration. Using default values: {e}.");
            }
        }

        /// <summary>
        /// Send KeepAlive message to the messaging service at regular intervals specified in the configuration a.k.a.:
        /// "MessagingServiceClientKeepAliveInterval"
        /// </summary>
        /// <param name="ct">cancellation token</param>
        private void SendKeepAlive(CancellationToken ct)
        {
            var interval = _keepAliveTimerInterval;
            // A zero or negative interval ends the task at once, so this connection never sends a
            // keep-alive.
            if (interval <= TimeSpan.Zero)
            {
                _log.Debug($"Keep Alive Interval = {interval}. Sending KeepAlive is disabled.");
                return;
            }

            // Each pass waits the interval and then sends one keep-alive. The loop has no normal
            // exit: cancellation makes Wait(ct) throw OperationCanceledException, and an exception
            // from the keep-alive call surfaces from Wait as an AggregateException; either one
            // ends the task, which CloseChannel then waits on.
            while (true)
            {
                Task.Delay(interval, ct).ContinueWith(t =>
                {
                    // A cancelled delay still runs this continuation, so it returns here without
                    // calling the service.
                    if (t.IsCanceled)
                        return;
                    // Because the call goes through MakeCall, a dropped connection throws
                    // MessagingServiceProxyConnectionException here and the exception delegate is
                    // told.
                    MakeCall(() =>
                    {
                        _messagingService.KeepAlive();
                        return 0;
                    });
                }).Wait(ct);
            }
        }
        #endregion

        #region Connection management methods

        private void Connect()
        {
            // The retry loop keeps going only while this event is unset; Close sets it.
            _reconnectionStopEvent.Reset();
            // On failure the caller still returns normally, and retries continue on a thread-pool
            // thread.
            if (!ConnectInternal())
            {
                RunReconnectionTask();
            }
        }

        private bool ConnectInternal()
        {
            // An already open channel counts as success, so a repeated reconnect attempt does not
            // replace a working channel.
            if (IsConnected)
            {
                return true;
            }
            _log.DebugFormat("Connecting to messaging service at '{0}'", _endpointAddress);
            // Tears down any channel, keep-alive loop and factory left over from a faulted
            // connection before building new ones.
            CloseChannel();
            CloseChannelFactory();
            try
            {
                // Factory creation, open, keep-alive start and re-subscribe run under
                // _channelLock, so CloseChannel and CloseChannelFactory cannot swap the fields out
                // midway. The lock order is _channelLock, then _subscribersLock (taken in
                // ReSubscribe).
                lock (_channelLock)
                {
                    _channelFactory = MakeNetTcpChannelFactory(_endpointAddress);

                    _messagingService = _channelFactory.CreateChannel();
                    // Hooked before Open so any later fault triggers reconnection; CloseChannel
                    // unhooks it before a deliberate close.
                    _messagingService.Faulted += communicationObject_Faulted;
                    _messagingService.Open();
                    // A new token source for each connection; CloseChannel cancels and disposes it
                    // together with the channel.
                    _cancelKeepAlive = new CancellationTokenSource();
                    // The token is passed both as state, which SendKeepAlive observes, and to
                    // StartNew, so a cancellation thrown from Wait inside the loop ends the task
                    // as Canceled.
                    _keepAliveTask = Task.Factory.StartNew(ct => SendKeepAlive((CancellationToken)ct), _cancelKeepAlive.Token);

                    // Runs after Open and before Connected is raised, so subscriptions are
                    // restored first; a subscriber that fails is logged and skipped instead of
                    // failing the connect.
                    ReSubscribe();
                }

                _log.DebugFormat("Connection to messaging service at '{0}' established", _endpointAddress);
                OnConnected();
                return true;
            }
            catch (EndpointNotFoundException e)
            {
                // For an absent endpoint only the message text is logged; other errors are logged
                // with the full exception.
                _log.ErrorFormat("Messaging Service endpoint '{0}' was not found. {1}", _endpointAddress, e.Message);
            }
            catch (Exception ex)
            {
                _log.Error($"An error occured when connecting to the communication channel to Messaging Service at '{ _endpointAddress }'.", ex);
            }
            // Reached only after a failure: the partly built channel and factory are discarded so
            // the next attempt starts clean, and false tells the caller to retry.
            CloseChannel();
            CloseChannelFactory();
            return false;
        }

        private void OnConnected()
        {
            // The delegate is copied first, so a handler removed on another thread between the
            // check and the call cannot cause a NullReferenceException.
            var connectedEvent = Connected;
            if (connectedEvent != null)
            {
                connectedEvent(this, EventArgs.Empty);
            }
        }

        private void OnDisconnected()
        {
            var disconnectedEvent = Disconnected;
            if (disconnectedEvent != null)
            {
                disconnectedEvent(this, EventArgs.Empty);
            }
        }

        private void RunReconnectionTask()
        {
            if (_disposed) return;
            // Queued on the thread pool, so the constructor and the WCF fault notification return
            // at once instead of blocking for the whole retry loop.
            ThreadPool.QueueUserWorkItem(x =>
                {
                    Reconnect();
                });
        }

        private void Reconnect()
        {
            if (_disposed) return;
            // The unlocked check is a fast exit; the locked check below decides, so at most one
            // retry loop runs however many faults arrive.
            if (_reconnectionInProgress) return;
            lock (_reconnectionLock)
            {
                if (_reconnectionInProgress) return;
                _reconnectionInProgress = true;
            }

            // Stops when disposed, when Close has set the stop event, or when a connect succeeds;
            // between failures it sleeps _reconnectionInterval, for example 10 seconds from the
            // public constructors. The event is checked only before each attempt, so a Close
            // during a sleep takes effect after the sleep ends.
            while (!_disposed && !_reconnectionStopEvent.WaitOne(0) && !ConnectInternal())
            {
                Thread.Sleep(_reconnectionInterval);
            }

            lock (_reconnectionLock)
            {
                // Cleared under the lock, so a fault after this point can start a new loop.
                _reconnectionInProgress = false;
            }
        }

        /// <summary>
        /// Sends every locally registered subscriber to the new channel, each in a fresh
        /// InternalMessageSubscriber wrapper; holding _subscribersLock throughout keeps subscribe
        /// and unsubscribe from changing the set during the replay.
        /// </summary>
        private void ReSubscribe()
        {
            lock (_subscribersLock)
            {
                foreach (var subscriber in _subscribers.Values)
                {
                    try
                    {
                        SubscribeForMessagesInternal(new InternalMessageSubscriber(subscriber));
                    }
                    catch (Exception ex)
                    {
                        _log.WarnFormat("Error re-subscribing subscriber '{0}' to messaging service. {1}", subscriber.SubscriberId, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Closes this proxy.
        /// </summary>
        public void Close()
        {
            // Set first so a running or later retry loop stops instead of reopening the channel
            // just closed. Close does not mark the proxy disposed; later calls fail in MakeCall
            // with a connection exception.
            _reconnectionStopEvent.Set();

            CloseChannel();
            CloseChannelFactory();

            // Raised even when no channel was open.
            OnDisconnected();
        }

        /// <summary>
        /// Takes the channel out of the field under the lock, so each channel is handed to at most
        /// one caller and closed once; the close itself runs outside the lock.
        /// </summary>
        private void CloseChannel()
        {
            IMessagingServiceChannel messagingService;
            lock (_channelLock)
            {
                messagingService = _messagingService;
                _messagingService = null;
            }
            if (messagingService == null)
            {
                return;
            }
            try
            {
                // Keep-alive is cancelled before the channel is closed, so its loop stops instead
                // of calling a closing channel.
                _cancelKeepAlive?.Cancel();
                // Unhooked first, so a fault while closing this channel does not raise
                // Disconnected and start reconnection.
                messagingService.Faulted -= communicationObject_Faulted;
                // Close throws on a faulted channel and has nothing to do on a closing or closed
                // one, so those states are aborted.
                if (messagingService.State == CommunicationState.Closing
                    || messagingService.State == CommunicationState.Closed
                    || messagingService.State == CommunicationState.Faulted)
                {
                    messagingService.Abort();
                }
                else
                {
                    try
                    {
                        // A graceful close gets five seconds; any failure, a timeout included,
                        // falls back to Abort.
                        messagingService.Close(TimeSpan.FromSeconds(5));
                    }
                    catch
                    {
                        messagingService.Abort();
                    }
                }
                try
                {
                    // Waits up to five seconds for the keep-alive task; a cancelled or faulted
                    // task throws here and is ignored.
                    _keepAliveTask?.Wait(TimeSpan.FromSeconds(5));
                }
                // ReSharper disable once RedundantCatchClause
#pragma warning disable 168
                catch (OperationCanceledException e)
                {
                    // Ignore the exceptions
                }
                catch (AggregateException e)
                {
                    // Ignore the exceptions
                }
#pragma warning restore 168
                finally
                {
                    // The source is released only after the task has been waited on, and the field
                    // is cleared so the next connect creates a new one.
                    _cancelKeepAlive?.Dispose();
                    _cancelKeepAlive = null;
                }
            }
            catch (Exception ex)
            {
                _log.Error("Error closing Messaging Service channel.", ex);
            }
        }

        /// <summary>
        /// Uses the same swap-under-lock pattern as CloseChannel: each factory is closed once,
        /// outside the lock, and a close error is only logged.
        /// </summary>
        private void CloseChannelFactory()
        {
            ChannelFactory<IMessagingServiceChannel> channelFactory;
            lock (_channelLock)
            {
                channelFactory = _channelFactory;
                _channelFactory = null;
            }
            if (channelFactory == null)
            {
                return;
            }
            try
            {
                channelFactory.Close();
            }
            catch (Exception ex)
            {
                _log.Error("Error closing Messaging Service channel factory.", ex);
            }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// If true, this class is connected and operational. This also means that the messaging service channel is not null.
        /// </summary>
        public bool IsConnected => ChannelState == CommunicationState.Opened;

        /// <summary>
        /// The channel state, see <see cref="CommunicationState"/>.
        /// </summary>
        public CommunicationState ChannelState => _messagingService?.State ?? CommunicationState.Closed;
        #endregion

        /// <summary>
        /// Runs on a WCF thread when the channel faults: it reports the disconnect, then queues
        /// reconnection instead of retrying on that thread.
        /// </summary>
        private void communicationObject_Faulted(object sender, EventArgs e)
        {
            OnDisconnected();
            _log.WarnFormat("Connection to messaging service at '{0}' faulted. Running reconnection.", _endpointAddress);
            RunReconnectionTask();
        }

        /// <summary>
        /// Builds a new factory for each connect; _callback is handed to it so calls from the
        /// service arrive in this proxy's Callback.
        /// </summary>
        private DuplexChannelFactory<IMessagingServiceChannel> MakeNetTcpChannelFactory(string uri)
        {
            _log.Debug("Creating binding");
            var binding = new NetTcpBinding
            {
                // Increasing maximum message size, because we need to transfer lots of data through this channel.
                MaxReceivedMessageSize = Int32.MaxValue,

                // Increasing buffer size as well
                MaxBufferSize = Int32.MaxValue,

                //send timeout to 5 mins for background tasks start sub request 
                SendTimeout = TimeSpan.FromMinutes(5),

                    // Set recive timeout to infinity. Otherwise, messaging service would close connection of the client after one minute of inactivity.
                    ReceiveTimeout = TimeSpan.MaxValue,
                ReaderQuotas =
                    {
                        MaxArrayLength = Int32.MaxValue,
                        MaxStringContentLength = Int32.MaxValue,
                        MaxBytesPerRead = Int32.MaxValue,
                        MaxDepth = Int32.MaxValue
                    }
            };

            // Certificates are required both at the transport level and at the message level.
            binding.Security.Mode = SecurityMode.TransportWithMessageCredential;

            binding.Security.Transport = new TcpTransportSecurity
            {
                ClientCredentialType = TcpClientCredentialType.Certificate
            };

            binding.Security.Message = new MessageSecurityOverTcp
            {
                ClientCredentialType = MessageCredentialType.Certificate
            };

            _log.Debug("Done creating binding");
            _log.DebugFormat("Channel created to {0}", uri);
            // The server must present this DNS identity, or the connect fails.
            var endpointIdentity = EndpointIdentity.CreateDnsIdentity("ValteMex-Orion");

            var endpointAddress = new EndpointAddress(new Uri(uri), endpointIdentity);
            var channelFactory = new DuplexChannelFactory<IMessagingServiceChannel>(_callback, binding, endpointAddress);
            _log.Debug("Configure channel certificate authentication");
            // With a provider the credentials come from it; otherwise the parameterless extension
            // configures them.
            if (_useCertificateAuthentication)
            {
                if (_certificateProvider != null)
                {
                    channelFactory.Credentials.ConfigureCertificateAuthentication(_certificateProvider);
                }
                else
                {
                    channelFactory.Credentials.ConfigureCertificateAuthentication();
                }
            }
            else
            {
                binding.Security.Mode = SecurityMode.None;
            }
            _log.Debug("Returning channel factory");
            return channelFactory;
        }

        /// <summary>
        /// Single gate for service calls. A missing connection becomes
        /// MessagingServiceProxyConnectionException, thrown inside the try so the delegate sees it
        /// too. Faults of type UnknownEndpoint or UnknownRecipient become UnknownEndpointException
        /// or UnknownRecipientException built from FaultParameter; any other fault is rethrown
        /// unchanged. Exceptions thrown from the fault handler skip the general handler, so the
        /// delegate runs once per failure.
        /// </summary>
        private T MakeCall<T>(Func<T> methodCall)
        {
            try
            {
                if (!IsConnected)
                {
                    throw new MessagingServiceProxyConnectionException("Messaging service proxy is not connected to messaging service. Messaging service is not available.");
                }
                return methodCall();
            }
            catch (FaultException<MessagingFaultContract> ex)
            {
                _exceptionDelegate?.Invoke(ex);
                switch (ex.Detail.FaultType)
                {
                        case (MessagingFaultType.UnknownEndpoint):
                                throw new UnknownEndpointException(ex.Detail.FaultParameter);
                        case (MessagingFaultType.UnknownRecipient):
                                throw new UnknownRecipientException(ex.Detail.FaultParameter);
                }
                throw;
            }
            catch (Exception ex)
            {
                _exceptionDelegate?.Invoke(ex);
                throw;
            }
        }

        #region Send messages and subscribe methods

        /// <summary>
        /// Sends given message to the messaging service.
        /// </summary>
        /// <param name="message">Message to send.</param>
        /// <returns>Id of the message as stored in the messaging service.</returns>
        public Guid SendMessage(Message message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }
            // Null is rejected before MakeCall, so it throws ArgumentNullException even while
            // disconnected and the delegate is not called.
            return MakeCall(() => _messagingService.SendMessage(message));

        }

        /// <summary>
        /// Sends multiple messages at once. This brings better performance over sending single message repeatedly.
        /// </summary>
        /// <param name="messages">Collection of messages to send.</param>
        /// <returns>Collection of IDs of messages that were sent to messaging service.</returns>
        public Guid[] SendMessages(Message[] messages)
        {
            if (messages == null)
            {
                throw new ArgumentNullException(nameof(messages));
            }
            return MakeCall(() => _messagingService.SendMessages(messages));
        }


        /// <summary>
        /// Sends given message to the messaging service.
        /// </summary>
        /// <param name="message">Message to send.</param>
        /// <param name="responseSubscriber">Subscribe sending response.</param>
        /// <returns>Response of the sent Message.</returns>
        public Task<Message> SendMessageAndWaitForResponse(Message message, IMessageSubscriber responseSubscriber)
        {
            return SendMessageAndWaitForResponse(message, responseSubscriber, CancellationToken.None);
        }

        /// <summary>
        /// Sends given message to the messaging service.
        /// </summary>
        /// <param name="message">Message to send.</param>
        /// <param name="responseSubscriber">Subscribe sending response.</param>
        /// <param name="cancellationToken">Cancellation token to cancel the request.</param>
        /// <returns>Response of the sent Message.</returns>
        public Task<Message> SendMessageAndWaitForResponse(Message message, IMessageSubscriber responseSubscriber, CancellationToken cancellationToken)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            if (responseSubscriber == null)
            {
                throw new ArgumentNullException("responseSubscriber");
            }

            // Only subscribers already registered through a subscribe call are accepted, matched
            // by SubscriberId.
            if (!_subscribers.ContainsKey(responseSubscriber.SubscriberId))
            {
                throw new ArgumentException("Response subscriber must be already subscribed in order to use it in SendMessageAndWaitForResponseAsync.", nameof(responseSubscriber));
            }

            // A fresh id ties this request to the token registration below, so cancelling the
            // token sends a cancel for this request only.
            var cancellationId = Guid.NewGuid();

            // The registration is not disposed here, so it lasts as long as the token; with
            // CancellationToken.None nothing is registered.
            cancellationToken.Register(x =>
            {
                CancelSendMessageAndWaitForResponse((Guid) x);
            }, cancellationId);

            // FromAsync turns the Begin/End pair into a Task: Begin sends the wrapped subscriber
            // and id through MakeCall, and End, also through MakeCall, yields the Message or
            // rethrows the translated exception.
            return Task<Message>.Factory.FromAsync(BeginSendMessageAndWaitForResponse,
                EndSendMessageAndWaitForResponse, 
                message, 
                new InternalMessageSubscriber(responseSubscriber),
                cancellationId,
                null);
        }

        public IAsyncResult BeginSendMessageAndWaitForResponse(Message message, IMessageSubscriber responseSubscriber, Guid cancellationId, AsyncCallback callback, object asyncState)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }
            if (responseSubscriber == null)
            {
                throw new ArgumentNullException(nameof(responseSubscriber));
            }
            // An empty id is refused because CancelSendMessageAndWaitForResponse finds the request
            // by this id.
            if (cancellationId == Guid.Empty)
            {
                throw new ArgumentException("Cancellation ID must be valid non-empty GUID.", nameof(cancellationId));
            }
            return MakeCall(() =>
                _messagingService.BeginSendMessageAndWaitForResponse(message, new  InternalMessageSubscriber (responseSubscriber), cancellationId,  callback, asyncState));
        }

        public Message EndSendMessageAndWaitForResponse(IAsyncResult result)
        {
            return MakeCall(() =>
                _messagingService.EndSendMessageAndWaitForResponse(result));
        }

        public void CancelSendMessageAndWaitForResponse(Guid cancellationId)
        {
            // The 0 is returned only to fit MakeCall's Func<T> shape; the other void service calls
            // use the same pattern.
            MakeCall(() =>
                {
                    _messagingService.CancelSendMessageAndWaitForResponse(cancellationId);
                    return 0;
                });
        }

        [Obsolete("Use SubscribeForMessagesWithBatching for better performance.")]
        public IDisposable SubscribeForMessages(IMessageSubscriber subscriber)
        {
            return SubscribeForMessagesInternal(subscriber);
        }

        /// <summary>
        /// Casts to IMessageSubscriber so both subscribe methods share one registration path; the
        /// service is always called through its batching operation.
        /// </summary>
        public IDisposable SubscribeForMessagesWithBatching(IMessageSubscriberWithBatching subscriber)
        {
            return SubscribeForMessagesInternal((IMessageSubscriber)subscriber);
        }

        /// <summary>
        /// Records the subscriber locally, keyed by SubscriberId, before calling the service, so
        /// ReSubscribe replays it on every reconnect. A second subscriber with the same id replaces
        /// the first. Without a connection the registration still succeeds and the connection
        /// exception is swallowed; other service errors propagate and leave the subscriber
        /// registered.
        /// </summary>
        private IDisposable SubscribeForMessagesInternal(IMessageSubscriber subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }

            lock (_subscribersLock)
            {
                _subscribers[subscriber.SubscriberId] = subscriber;
            }

            try
            {
                SubscribeForMessagesInternal(new InternalMessageSubscriber(subscriber));
            }
            catch (MessagingServiceProxyConnectionException)
            {
            }

            // Disposing the returned context unsubscribes through TryUnsubscribe, so errors there
            // are logged instead of thrown.
            Action dispose = () => TryUnsubscribe(subscriber);
            return new InternalMessageSubscriptionContext(dispose);
        }

        private void SubscribeForMessagesInternal(IMessageSubscriberWithBatching subscriber)
        {
            MakeCall(() => _messagingService.SubscribeForMessagesWithBatching(subscriber));
        }

        /// <summary>
        /// Removes the local entry before calling the service, so the subscriber is not replayed on
        /// reconnect even when the service call fails or MakeCall throws for lack of a connection.
        /// </summary>
        public void Unsubscribe(IMessageSubscriber subscriber)
        {
            lock (_subscribersLock)
            {
                _subscribers.Remove(subscriber.SubscriberId);
            }
            MakeCall(() =>
                    {
                        _messagingService.Unsubscribe(new InternalMessageSubscriber(subscriber));
                        return 0;
                    });
        }

        public bool IsAgentConnected(string agentGuid)
        {
            // Goes through MakeCall, so it gets the connection check, the delegate call and
            // fault translation.
            return MakeCall(() => _messagingService.IsAgentConnected(agentGuid));
        }

        private void TryUnsubscribe(IMessageSubscriber subscriber)
        {
            try
	        {
                Unsubscribe(subscriber);
	        }
	        catch (Exception ex)
	        { 
                _log.ErrorFormat("Error unsubscribing {0}: {1}", subscriber.SubscriberId, ex);
	        }
        }
        
        public string GetLocalEndpointId()
        {
            return MakeCall(() => _messagingService.GetLocalEndpointId());
        }
        
        #endregion

        #region Destructor and disposing 
        /// <summary>
        /// Dispose(false) does no work, so the channel is released only through Dispose or Close.
        /// </summary>
        ~MessagingServiceProxy()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A second Dispose returns here. _disposed is set after Close, and retry loops
                // check it before each attempt.
                if (_disposed)
                {
                    return;
                }
                Close();
                _disposed = true;
            }
        }
        #endregion

        /// <summary>
        /// The contract's KeepAlive is not forwarded; the proxy's own loop calls the channel's
        /// KeepAlive directly, so this method always throws.
        /// </summary>
        public void KeepAlive()
        {
            throw new InvalidOperationException("KeepAlive functionality is client proxy internal implementation detail.");
        }

        #region Private static fields
        private static readonly Log _log = new Log();
        #endregion

        #region Private data

        private readonly Callback _callback;
        private readonly string _endpointAddress;
        /// <summary>
        /// The current channel, replaced on each connect and set to null under _channelLock when
        /// closed; null reads as Closed in ChannelState.
        /// </summary>
        private IMessagingServiceChannel _messagingService;
        /// <summary>
        /// Subscribers keyed by SubscriberId and guarded by _subscribersLock; ReSubscribe and
        /// incoming-message routing both read it.
        /// </summary>
        private readonly Dictionary<string, IMessageSubscriber> _subscribers = new Dictionary<string, IMessageSubscriber>();
        private readonly object _subscribersLock = new object();
        private readonly object _reconnectionLock = new object();
        private readonly object _channelLock = new object();
        /// <summary>
        /// Set by Close to stop the retry loop; reset by Connect.
        /// </summary>
        private readonly ManualResetEvent _reconnectionStopEvent = new ManualResetEvent(false);
        /// <summary>
        /// The full constructor always overwrites this initial value with its argument.
        /// </summary>
        private readonly TimeSpan _reconnectionInterval = TimeSpan.FromSeconds(10);
        private readonly HandleServiceException _exceptionDelegate;
        private ChannelFactory<IMessagingServiceChannel> _channelFactory;
        private bool _disposed;
        /// <summary>
        /// Guarded by _reconnectionLock; true while a retry loop runs.
        /// </summary>
        private bool _reconnectionInProgress;
        private readonly bool _useCertificateAuthentication;
        private readonly ICertificateProvider _certificateProvider;
        /// <summary>
        /// The constructor replaces this, either from the millisecond argument or through
        /// ReadConfiguration.
        /// </summary>
        private TimeSpan _keepAliveTimerInterval = TimeSpan.FromMinutes(5);
        private Task _keepAliveTask;
        private CancellationTokenSource _cancelKeepAlive;
        #endregion

        #region Callback class

        /// <summary>
        /// Callback class that handles return channel from the messaging service.
        /// </summary>
        [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true,
            UseSynchronizationContext = false)]
        private class Callback : IMessagingServiceCallback
        {
            private readonly MessagingServiceProxy _proxy;

            public Callback(MessagingServiceProxy proxy)
            {
                _proxy = proxy;
            }

            #region IMessagingServiceCallback Members

            /// <summary>
            /// AutoDisposeParameters is off so WCF does not dispose the received message when this
            /// method returns, and the subscriber can keep using it.
            /// </summary>
            [OperationBehavior(AutoDisposeParameters = false)]
            public void MessageReceived(Message message)
            {
                IMessageSubscriber subscriber;
                // The lookup runs under the lock and delivery outside it, so a slow subscriber
                // does not block subscribe, unsubscribe or re-subscribe.
                lock (_proxy._subscribersLock)
                {
                    _proxy._subscribers.TryGetValue(message.RecipientId, out subscriber);
                }

                // An unknown recipient throws back to the service; IncludeExceptionDetailInFaults
                // puts the exception details into the fault.
                if (subscriber == null)
                {
                    throw new UnknownRecipientException(message.RecipientId);
                }

                subscriber.ReceiveMessage(message);
            }

            [OperationBehavior(AutoDisposeParameters = false)]
            public void MessagesReceived(Message[] messages)
            {
                if (messages.Length == 0)
                    return;

                IMessageSubscriber subscriber;

                lock (_proxy._subscribersLock)
                {
                    // The whole batch is routed by the first message's RecipientId, and every
                    // message in it goes to that one subscriber.
                    _proxy._subscribers.TryGetValue(messages[0].RecipientId, out subscriber);
                }

                if (subscriber == null)
                {
                    throw new UnknownRecipientException(messages[0].RecipientId);
                }

                // Subscribers without batching get the batch one message at a time, in array
                // order.
                var batchingSubscriber = subscriber as IMessageSubscriberWithBatching;
                if (batchingSubscriber == null)
                {
                    foreach (var message in messages)
                    {
                        subscriber.ReceiveMessage(message);
                    }
                    return;
                }

                batchingSubscriber.ReceiveMessages(messages);
            }

            #endregion
        }
        #endregion
    }
}
