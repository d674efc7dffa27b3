namespace ValteMex.Orion.Core.Common
{
  using System;
  using System.ServiceModel;
  using System.ServiceModel.Channels;
  using ValteMex.InformationService.Contract2;
  using ValteMex.Logging;

  /// <summary>
  /// Channel factory of the SwisConnectionProxyFactory pools: each channel is an InfoServiceProxy
  /// made by the given InformationServiceConnectionProvider method, opened; a channel stays in
  /// the pool while it is open.
  /// </summary>
  internal class SwisProxyFactory : IChannelProxyFactory<InfoServiceProxy>
  {
    private static readonly Log log = new Log();

    private readonly Func<InfoServiceProxy> create;
    private readonly string methodName;

    public SwisProxyFactory(Func<string, InfoServiceProxy> create, string serverName, string methodName)
      : this(() => create(serverName), methodName)
    {
    }

    public SwisProxyFactory(Func<string, string, InfoServiceProxy> create, string serverName, string methodName, string bindingConfigurationName)
      : this(() => create(serverName, bindingConfigurationName), methodName)
    {
    }

    public SwisProxyFactory(Func<string, Binding, ServiceCredentials, InfoServiceProxy> create, string endpointUri, Binding binding, ServiceCredentials credentials, string methodName)
      : this(() => create(endpointUri, binding, credentials), methodName)
    {
    }

    public SwisProxyFactory(Func<string, Binding, ServiceCredentials, TimeSpan, InfoServiceProxy> create, string endpointUri, Binding binding, ServiceCredentials credentials, TimeSpan operationTimeout, string methodName)
      : this(() => create(endpointUri, binding, credentials, operationTimeout), methodName)
    {
    }

    private SwisProxyFactory(Func<InfoServiceProxy> create, string methodName)
    {
      this.create = create;
      this.methodName = methodName;
    }

    public InfoServiceProxy Create()
    {
      log.DebugFormat("Creating SWIS channel through {0}", methodName);
      InfoServiceProxy proxy = create();
      try
      {
        proxy.Open();
      }
      catch
      {
        proxy.Dispose();
        throw;
      }
      return proxy;
    }

    public bool IsValid(InfoServiceProxy channel)
    {
      return channel.ClientChannel != null && channel.ClientChannel.State == CommunicationState.Opened;
    }

    public void DisposeChannel(InfoServiceProxy channel)
    {
      try
      {
        channel.Dispose();
      }
      catch (CommunicationException)
      {
        channel.ClientChannel?.Abort();
      }
      catch (TimeoutException)
      {
        channel.ClientChannel?.Abort();
      }
    }

    public void Dispose()
    {
    }
  }
}
