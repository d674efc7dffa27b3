using System;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.MessageBus.Contract
{
    /// <summary>
    /// A wrapper class around a message queue system that provides the
    /// basic functionality to publish messages and to launch consumers
    /// for them.
    /// </summary>
    public abstract class MessageQueue: IDisposable
    {
        /// <summary>
        /// Executes the RPC call to the specified remote receiver. This
        /// method blocks until the remote side has responded.
        /// </summary>
        /// <typeparam name="TRequest">Request message type</typeparam>
        /// <typeparam name="TResponse">Response message type</typeparam>
        /// <param name="obj">Request instance to be sent to the remote side</param>
        public abstract TResponse Request<TRequest, TResponse>(TRequest obj) 
            where TRequest : class
            where TResponse : class;

        /// <summary>
        /// Launches a consumer that listens to messages of a certain type, and
        /// for each message dispatches a message handler that computes the response.
        /// </summary>
        /// <typeparam name="TRequest">Request message type becomes the subscription topic</typeparam>
        /// <typeparam name="TResponse">Response message type</typeparam>
        /// <param name="obj">Call body that processes the request and computes the response</param>
        public abstract void Respond<TRequest, TResponse>(Func<TRequest, TResponse> obj)
            where TRequest : class
            where TResponse : class;

        /// <summary>
        /// Publishes a message via the specified queue encapsulated in a cancellation token.
        /// </summary>
        /// <typeparam name="T">Type of the published message</typeparam>
        /// <param name="obj">Object to publish (the message)</param>
        /// <param name="cancel">Cancellation token to cancel the message publishing</param>
        /// <returns>True if the message was published successfully</returns>
        public abstract Task<bool> PublishAsync<T>(T obj, CancellationToken cancel)
            where T : class;

        /// <summary>
        /// Starts consuming messages of a given type asynchronously, by invoking
        /// a callback with every message retrieved from the queue.
        /// </summary>
        /// <typeparam name="T">Message type to consume</typeparam>
        /// <param name="messageReceived">Callback to invoke for every retrieved message</param>
        public abstract void BeginConsume<T>(string subscriptionId, Func<T, Task> messageReceived)
            where T : class;

        /// <summary>
        /// Starts consuming messages of a given type, by invoking
        /// a callback with every message retrieved from the queue.
        /// </summary>
        /// <typeparam name="T">Message type to consume</typeparam>
        /// <param name="messageReceived">Callback to invoke for every retrieved message</param>
        public abstract void BeginConsume<T>(string subscriptionId, Action<T> messageReceived)
            where T : class;

        /// <summary>
        /// Ends consuming messages on topics, unsubscribing the processing previously
        /// set up with <see cref="BeginConsume{T}(string,System.Action{T})"/>
        /// </summary>
        /// <param name="topic">Message topic</param>
        public abstract void EndConsume(string topic);

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageQueue"/> class.
        /// </summary>
        /// <param name="connection">Message queue connection.</param>
        protected MessageQueue(QueueConnection connection)
        {
            // The connection is stored as given and is not checked for null here, so derived
            // queues must receive a live connection from their owning QueueConnection or factory.
            this.Connection = connection;
        }

        /// <summary>
        /// A message queue collection can only exist within a message queue connection.
        /// </summary>
        public QueueConnection Connection { get; }

        /// <summary>
        /// The base implementation releases nothing. Derived queues that hold consumers or channels
        /// must override this method, and the connection is never disposed from here because the
        /// queue does not own it.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// This is the entry point for providers. It builds connections and queues without the caller
    /// depending on any concrete broker type.
    /// </summary>
    public abstract class MessageQueueFactory
    {
        /// <summary>
        /// This overload takes a single host. The array overload covers clusters, and the topology
        /// overload covers host lists that change at run time.
        /// </summary>
        public abstract QueueConnection CreateConnection(string host, string username, string password);
        /// <summary>
        /// Callers should pass at least one host. This contract does not say what happens with an
        /// empty or null array; the provider decides.
        /// </summary>
        public abstract QueueConnection CreateConnection(string[] hosts, string username, string password);
        /// <summary>
        /// The provider supplies the addresses through GetHostAddresses. An implementation can
        /// follow HostAddressesChanged to reconnect when the set changes.
        /// </summary>
        public abstract QueueConnection CreateConnection(IMessageBusTopologyProvider topologyProvider, string username, string password);

        /// <summary>
        /// This does the same job as QueueConnection.CreateQueue but is reached through the
        /// factory, so the caller passes the connection explicitly.
        /// </summary>
        public abstract MessageQueue CreateQueue(QueueConnection connection, string name, bool durable);
    }

    /// <summary>
    /// Provides a connection to a message queue that has services configured
    /// as defined by individual message queue providers.
    /// 
    /// The class wraps a connection to a queue on a remote process.
    /// </summary>
    public abstract class QueueConnection : IDisposable
    {
        /// <summary>
        /// Creates a new persistent message queue with a given name. If the same
        /// name is used, multiple message queue objects are created, each with
        /// a different index. That way you can use one message queue for multiple
        /// message types.
        /// </summary>
        /// <param name="name">Base name of the queue into which messages will be sent</param>
        /// <param name="durable">If true, message will survive broker restarts</param>
        public abstract MessageQueue CreateQueue(string name, bool durable);

        /// <summary>
        /// Creates a new persistent message queue with a given name. If the same
        /// name is used, multiple message queue objects are created, each with
        /// a different index. That way you can use one message queue for multiple
        /// message types.
        /// </summary>
        /// <param name="name">Base name of the queue into which messages will be sent</param>
        /// <param name="durable">If true, message will survive broker restarts</param>
        /// <param name="throwIfNotConnectedInTime">Throw an exception if the connection cannot be establish in time</param>
        public abstract MessageQueue CreateQueue(string name, bool durable, TimeSpan throwIfNotConnectedInTime);

        /// <summary>
        /// Creates a new persistent message queue with a given name. If the same
        /// name is used, multiple message queue objects are created, each with
        /// a different index. That way you can use one message queue for multiple
        /// message types.
        /// </summary>
        /// <param name="name">Base name of the queue into which messages will be sent</param>
        /// <param name="options">Additional queue options</param>
        public abstract MessageQueue CreateQueue(string name, MessageQueueOptions options);

        /// <summary>
        /// Deletes a queue with a given name
        /// </summary>
        /// <param name="queueName">Base name of the queue to delete</param>
        /// <param name="ifUnused">If true, the queue will not be deleted when there are consumers left on it.</param>
        /// <param name="ifEmpty">If true, the queue will not be deleted there are messages left on it.</param>
        public abstract void DeleteQueue(string queueName, bool ifUnused = false, bool ifEmpty = false);

        /// <summary>
        /// Returns true if a queue with the given name does not exist or it is not reachable on this connection.
        /// </summary>
        /// <param name="queueName">The name of the queue to find.</param>
        public abstract bool IsQueueMissing(string queueName);

        /// <summary>
        /// This reports the state at the moment it is read. The connection can drop right after a
        /// true result, so callers must still handle failures on publish or create.
        /// </summary>
        public abstract bool IsAlive { get; }

        /// <summary>
        /// PrefetchCount - maximum amount of messages, what message queue service will push directly
        /// to queue consumers to handle. In case you consume queue directly, this property have no
        /// sense - but it is important in case of message queue consumers.
        ///
        /// 0 - prefetch turned off
        /// </summary>
        public int PrefetchCount { get; set; }

        /// <summary>
        /// Makes sure all published messages are saved to as few disks as possible before sent to queue.
        /// If this is not set, message queue service might lose published message if published while 
        /// message persistence is in progress.
        /// </summary>
        public bool PersistMessages { get; set; }

        /// <summary>
        /// If set to true, every published message will sync with queue engine before returning from
        /// publish call to verify message queueing.
        /// </summary>
        public bool PublisherConfirms { get; set; }

        /// <summary>
        /// The base implementation releases nothing. Providers holding sockets or channels must
        /// override it, and queues created from this connection keep a reference that becomes
        /// unusable after disposal.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
