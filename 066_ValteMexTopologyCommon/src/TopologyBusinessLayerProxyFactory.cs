/*
 * Builds API proxies to the topology business layer service by asking the service directory for an
 * instance tied to one engine. Create() passes 0, which GetServiceDirectoryQuery resolves first to
 * the local engine and then, if that is also 0, to the primary engine. The query marks whether the
 * target is local and attaches a decorator that turns on certificate authentication. One shared
 * instance is built lazily.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using ValteMex.ApiProxyFactory;
using ValteMex.Orion.Channels.Security;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.ServiceDirectory;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.Topology.Common
{
  public class TopologyBusinessLayerProxyFactory : ITopologyBusinessLayerProxyFactory
  {
    public static TopologyBusinessLayerProxyFactory Instance => lazy.Value;

    /// <summary>
    /// ServiceId for TopologyBusinessLayer service in SWIS Service Directory.
    /// </summary>
    public const string TopologyBusinessLayerServiceId = "Topology.BusinessLayer";

    private TopologyBusinessLayerProxyFactory()
    {
    }

    /// <summary>
    /// Creates a proxy for the TopologyBusinessLayer service.
    /// </summary>
    public IApiProxy<ITopologyBusinessLayer> Create()
    {
      return Create(0);
    }

    /// <summary>
    /// Creates a proxy for the TopologyBusinessLayer service for a specific engine.
    /// </summary>
    public IApiProxy<ITopologyBusinessLayer> Create(int engineId)
    {
      return ServiceProxyFactory.Instance.CreateApiProxy<ITopologyBusinessLayer>(GetServiceDirectoryQuery(engineId));
    }

    /// <summary>
    /// Trace: with engineId 0 and local engine 5, the query targets "engine:5" with isLocal true.
    /// With engineId 7 it targets "engine:7" with isLocal false. With both IDs 0 it falls back to
    /// the primary engine, and isLocal is true only if that is also 0.
    /// </summary>
    private ServiceDirectoryQuery GetServiceDirectoryQuery(int engineId)
    {
      int myEngineId = EngineDAL.GetMyEngineId();
      if(engineId == 0)
      {
        engineId = myEngineId;
      }

      if(engineId == 0)
      {
        engineId = EngineDAL.GetPrimaryEngineId();
      }

      return new ServiceDirectoryQuery(TopologyBusinessLayerServiceId)
      {
        ServiceLogicalInstanceId = $"engine:{engineId}",
        WcfChannelFactoryDecorator = ChannelFactoryDecorator,
        ServiceInstancePropertyFilters =
        {
          { "isLocal", engineId == myEngineId }
        }
      };
    }

    /// <summary>
    /// This runs on each WCF channel factory and skips configuration when the factory has no
    /// credentials object.
    /// </summary>
    private void ChannelFactoryDecorator(ChannelFactory channelFactory, QueryResult queryResult,
      ServiceEndpoint serviceEndpoint)
    {
      if(channelFactory.Credentials != null)
      {
        channelFactory.Credentials.ConfigureCertificateAuthentication();
      }
    }

    /// <summary>
    /// ExecutionAndPublication lets only one thread run the factory, so concurrent first calls to
    /// Instance all get the same object.
    /// </summary>
    private static readonly Lazy<TopologyBusinessLayerProxyFactory> lazy = new Lazy<TopologyBusinessLayerProxyFactory>(
      () => new TopologyBusinessLayerProxyFactory(),
      System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
  }
}
