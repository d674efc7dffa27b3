namespace ValteMex.Orion.Core.Common.Swis
{
  using System;
  using System.ServiceModel.Channels;
  using ValteMex.InformationService.Contract2;
  using ValteMex.Orion.Core.Common.Indications;
  using ValteMex.Orion.Core.Common.InformationService;

  /// <summary>
  /// SWIS connection proxy factory.
  /// </summary>
  public class SwisConnectionProxyFactory : ISwisConnectionProxyFactory, IDisposable, ISwisConnectionProxyCreator, IInformationServiceProxyCreator
  {
    /// <summary>
    /// True if auto dispose is set. Otherwise - false.
    /// </summary>
    private readonly bool autoDisposing;
    /// <summary>
    /// This pool is shared by every connection the factory hands out. It is released only when the
    /// factory is disposed.
    /// </summary>
    private readonly ChannelProxy<InfoServiceProxy> pool;

    /// <summary>
    /// Initializes a new instance of the <see cref="SwisConnectionProxyFactory"/> class
    /// for the local server.
    /// </summary>
    public SwisConnectionProxyFactory()
      : this("localhost")
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SwisConnectionProxyFactory"/> class. 
    /// Creates the InformationService proxy connector to provided orion db server
    /// </summary>
    /// <param name="serverName">
    /// Orion db server name. Can be just name or ip address and will try connect to default Binding.
    /// Can be also full url like: "net.tcp://localhost:17777/Orion/InformationService".
    /// Indications were already set
    /// </param>
    public SwisConnectionProxyFactory(string serverName)
    {
      // Certificate-based proxies for the given server. The pool is built without a size argument.
      var factory = new SwisProxyFactory
      (
        InformationServiceConnectionProvider.CreateProxyForCertificateV3,
        serverName,
        "CreateProxyForCertificateV3"
      );

      this.pool = new ChannelProxy<InfoServiceProxy>(factory);
      // Must run after the pool exists, because it writes to the pool.
      this.ConfigurePool();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SwisConnectionProxyFactory"/> class.
    /// Creates the InformationService proxy connector to provided orion db server
    /// with specific or default connection pool
    /// </summary>
    ///
    /// <param name="serverName">
    /// Orion db server name. Can be just name or ip address and will try connect to default Binding.
    /// Can be also full url like: "net.tcp://localhost:17777/Orion/InformationService".
    /// Indications were already set
    /// </param>
    /// <param name="userName">
    /// The user name.
    /// </param>
    /// <param name="password">
    /// The password.
    /// </param>
    public SwisConnectionProxyFactory(
      string serverName,
      string userName,
      string password)
      : this(serverName, userName, password, false)
    {
      // default connection pool size
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SwisConnectionProxyFactory"/> class.
    /// Creates the InformationService proxy connector to provided orion db server
    /// with specific or default connection pool
    /// </summary>
    ///
    /// <param name="serverName">
    /// Orion db server name. Can be just name or ip address and will try connect to default Binding.
    /// Can be also full url like: "net.tcp://localhost:17777/Orion/InformationService".
    /// Indications were already set
    /// </param>
    /// <param name="userName">
    /// The user name.
    /// </param>
    /// <param name="password">
    /// The password.
    /// </param>
    /// <param name="useStreamedTransferMode">
    /// if set to <c>true</c> the binding will be set to work with streamed transfer mode.
    /// </param>
    public SwisConnectionProxyFactory(
      string serverName,
      string userName,
      string password,
      bool useStreamedTransferMode)
      : this(serverName, userName, password, useStreamedTransferMode, 0)
    {
      // default connection pool size
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SwisConnectionProxyFactory"/> class.
    /// Creates the InformationService proxy connector to provided orion db server
    /// with specific or default connection pool
    /// </summary>
    ///
    /// <param name="serverName">
    /// Orion db server name. Can be just name or ip address and will try connect to default Binding.
    /// Can be also full url like: "net.tcp://localhost:17777/Orion/InformationService".
    /// Indications were already set
    /// </param>
    /// <param name="userName">
    /// The user name.
    /// </param>
    /// <param name="password">
    /// The password.
    /// </param>
    /// <param name="useStreamedTransferMode">
    /// if set to <c>true</c> the binding will be set to work with streamed transfer mode.
    /// </param>
    /// <param name="connectionPoolSize">
    /// Size of the connection pool.
    /// </param>
    public SwisConnectionProxyFactory(
      string serverName,
      string userName,
      string password,
      bool useStreamedTransferMode,
      int connectionPoolSize)
    {
      // The lambda captures userName, password and the transfer mode, so every proxy the pool
      // opens uses the same credentials.
      var factory = new SwisProxyFactory
      (
        targetServer => InformationServiceConnectionProvider.CreateProxyForUserV3(
          targetServer,
          userName,
          password,
          useStreamedTransferMode),
        serverName,
        "CreateProxyForCertificateV3"
      );

      // Callers that give no size reach this point with 0.
      this.pool = new ChannelProxy<InfoServiceProxy>(factory, connectionPoolSize);
      this.ConfigurePool();
    }

    /// <summary>
    /// Sets the default behavior of the connection pool.
    /// </summary>
    private void ConfigurePool()
    {
      // Every constructor applies the same default behavior through this method, so no path leaves
      // it unset.
      this.pool.DefaultBehavior = default(ChannelProxyBehavior);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SwisConnectionProxyFactory"/> class.
    /// Creates the InformationService proxy connector to the local server
    /// with default connection pool
    /// </summary>
    /// <param name="autoDisposing">
    /// if set to <c>true</c> the automatic SWIS connection opening and closing on each time when
    /// connection is necessary.
    /// </param>
    public SwisConnectionProxyFactory(bool autoDisposing)
      : this("localhost")
    {
      // Assigned after the chained constructor has built the pool. Every other constructor leaves
      // this false. The value is handed to each connection from CreateConnection.
      this.autoDisposing = autoDisposing;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SwisConnectionProxyFactory" /> class.
    /// Creates the InformationService proxy connector to provided orion db server
    /// with specific or default connection pool
    /// </summary>
    /// <param name="serverName">The server name.</param>
    /// <param name="bindingConfigurationName">Configuration name for custom bindings</param>
    public SwisConnectionProxyFactory(
      string serverName, 
      string bindingConfigurationName)
      : this(serverName, bindingConfigurationName, 0)
    {
      // default connection pool size
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SwisConnectionProxyFactory"/> class.
    /// Creates the InformationService proxy connector to provided orion db server
    /// with specific or default connection pool
    /// </summary>
    ///
    /// <param name="serverName">
    /// Orion db server name. Can be just name or ip address and will try connect to default Binding.
    /// Can be also full url like: "net.tcp://localhost:17777/Orion/InformationService".
    /// Indications were already set
    /// </param>
    /// <param name="connectionPoolSize">
    /// Size of the connection pool.
    /// </param>
    public SwisConnectionProxyFactory(
      string serverName,
      int connectionPoolSize)
    {
      var factory = new SwisProxyFactory
      (
        InformationServiceConnectionProvider.CreateProxyForCertificateV3,
        serverName,
        "CreateProxyForCertificateV3"
      );

      this.pool = new ChannelProxy<InfoServiceProxy>(factory, connectionPoolSize);
      this.ConfigurePool();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SwisConnectionProxyFactory" /> class.
    /// Creates the InformationService proxy connector to provided orion db server
    /// with specific or default connection pool
    /// </summary>
    /// <param name="serverName">The server name.</param>
    /// <param name="bindingConfigurationName">Configuration name for custom bindings</param>
    /// <param name="connectionPoolSize">Size of the connection pool.</param>
    public SwisConnectionProxyFactory(
      string serverName, 
      string bindingConfigurationName, 
      int connectionPoolSize)
    {
      var factory = new SwisProxyFactory
      (
        InformationServiceConnectionProvider.CreateProxyForCertificateV3,
        serverName,
        "CreateProxyForCertificateV3",
        bindingConfigurationName
      );

      this.pool = new ChannelProxy<InfoServiceProxy>(factory, connectionPoolSize);
      this.ConfigurePool();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SwisConnectionProxyFactory"/> class. 
    /// Creates the InformationService proxy connector to provided orion db server
    /// with specific or default connection pool
    /// </summary>
    ///
    /// <param name="endpointUri">
    /// The endpoint URI.
    /// </param>
    /// <param name="binding">
    /// The binding.
    /// </param>
    /// <param name="credentials">
    /// The credentials.
    /// </param>
    /// <param name="connectionRetryCount">
    /// The connection retry count.
    /// </param>
    /// <param name="connectionPoolSize">
    /// Size of the connection pool.
    /// </param>
    public SwisConnectionProxyFactory(
      string endpointUri,
      Binding binding,
      ServiceCredentials credentials,
      int connectionRetryCount,
      int connectionPoolSize)
    {
      var factory = new SwisProxyFactory
      (
        InformationServiceConnectionProvider.CreateProxyForUser,
        endpointUri,
        binding,
        credentials,
        "CreateProxyForUser"
      );

      this.pool = new ChannelProxy<InfoServiceProxy>(factory, connectionPoolSize);
      // The retry count is applied to the pool before the shared configuration step.
      this.pool.RetryCount = connectionRetryCount;
      this.ConfigurePool();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SwisConnectionProxyFactory"/> class. 
    /// Creates the InformationService proxy connector to provided orion db server
    /// with specific or default connection pool
    /// </summary>
    ///
    /// <param name="endpointUri">
    /// The endpoint URI.
    /// </param>
    /// <param name="binding">
    /// The binding.
    /// </param>
    /// <param name="credentials">
    /// The credentials.
    /// </param>
    /// <param name="operationTimeout">
    /// The operation timeout.
    /// </param>
    /// <param name="connectionRetryCount">
    /// The connection retry count.
    /// </param>
    /// <param name="connectionPoolSize">
    /// Size of the connection pool.
    /// </param>
    public SwisConnectionProxyFactory(
      string endpointUri,
      Binding binding,
      ServiceCredentials credentials,
      TimeSpan operationTimeout,
      int connectionRetryCount,
      int connectionPoolSize)
    {
      var factory = new SwisProxyFactory
      (
        InformationServiceConnectionProvider.CreateProxyForUser,
        endpointUri,
        binding,
        credentials,
        operationTimeout,
        "CreateProxyForUser"
      );

      this.pool = new ChannelProxy<InfoServiceProxy>(factory, connectionPoolSize);
      // As in the constructor above, the retry count is set before ConfigurePool.
      this.pool.RetryCount = connectionRetryCount;
      this.ConfigurePool();
    }

    /// <summary>
    /// Gets or sets the retry count.
    /// </summary>
    /// <value>the retry count</value>
    public int RetryCount
    {
      get { return this.pool.RetryCount; }
      set { this.pool.RetryCount = value; }
    }

    /// <summary>
    /// Gets or sets the retry delay.
    /// </summary>
    /// <value>the retry delay</value>
    public TimeSpan RetryDelay
    {
      get { return TimeSpan.FromMilliseconds(this.pool.RetryDelayMilliseconds); }
      // The cast truncates to whole milliseconds, so 1.9 ms becomes 1 ms. Delays above
      // int.MaxValue milliseconds, about 24.8 days, do not fit.
      set { this.pool.RetryDelayMilliseconds = (int)value.TotalMilliseconds; }
    }

    /// <summary>
    /// Creates a new <see cref="IInformationServiceProxy2" />
    /// </summary>
    /// <returns>Instance of the new <see cref="IInformationServiceProxy2" /></returns>
    public SwisConnectionProxy CreateConnection()
    {
      // Each call returns a new proxy object, but all of them draw channels from the same pool.
      return new InformationServiceProxy(this.pool, this.autoDisposing);
    }

    /// <summary>
    /// Creates a new <see cref="IInformationServiceProxy2" /> which impersonates specified user
    /// during SWIS calls.
    /// </summary>
    /// <param name="userName">Username to impersonate</param>
    /// <returns>Instance of the new <see cref="IInformationServiceProxy2" /></returns>
    public SwisConnectionProxy CreateConnection(string userName)
    {
      // Wraps a fresh pooled connection. The user name is not validated here and is passed through
      // as given.
      return new InformationServiceProxyImpersonate(this.CreateConnection(), userName);
    }

    /// <summary>Gets a value indicating whether this <see cref="SwisConnectionProxyFactory"/> is disposed.</summary>
    /// <value><c>true</c> if disposed; otherwise, <c>false</c>.</value>
    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Disposes this instance.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>Releases unmanaged and - optionally - managed resources.</summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    private void Dispose(bool disposing)
    {
      // A second Dispose call does nothing.
      if (!this.IsDisposed)
      {
        // On the finalizer path the pool may already be finalized, so it is released only for an
        // explicit Dispose.
        if (disposing)
        {
          this.pool.Dispose();
        }

        this.IsDisposed = true;
      }
    }

    /// <summary>Finalizes an instance of the <see cref="SwisConnectionProxyFactory"/> class.</summary>
    ~SwisConnectionProxyFactory()
    {
      // Only marks the instance disposed, because disposing is false on this path.
      this.Dispose(false);
    }

    /// <summary>
    /// Creates a new <see cref="IInformationServiceProxy2" />
    /// </summary>
    /// <returns>The new connection.</returns>
    public IInformationServiceProxy2 Create()
    {
      // Create and CreateSwisConnection both route here, so all the interfaces behave the same.
      return this.CreateConnection();
    }

    /// <summary>
    /// Creates a new <see cref="IInformationServiceProxy2" />
    /// </summary>
    /// <returns>The new connection.</returns>
    public SwisConnectionProxy CreateSwisConnection()
    {
      return this.CreateConnection();
    }
  }
}
