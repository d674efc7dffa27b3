/*
 * Holds one process-wide map from engine ID to a business layer channel proxy. Every read, write
 * and clear locks on the dictionary itself, and engine ID 0 acts as the default slot.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Topology.Common
{
  internal class TopologyBusinessLayerProxyCache
  {
    public static TopologyBusinessLayerProxyCache Current { get; } =
      new TopologyBusinessLayerProxyCache();

    private const int DefaultEngineId = 0;

    private TopologyBusinessLayerProxyCache()
    {
    }

    protected Dictionary<int, IChannelProxy<ITopologyBusinessLayer>> Cache { get; } =
      new Dictionary<int, IChannelProxy<ITopologyBusinessLayer>>();

    public void InvalidateCache()
    {
      lock (Cache)
      {
        Cache.Clear();
      }
    }

    public IChannelProxy<ITopologyBusinessLayer> this[int engineId]
    {
      get
      {
        lock (Cache)
        {
          // An engine with no entry gives null rather than an exception, so callers must check for
          // null before use.
          return Cache.ContainsKey(engineId) ? Cache[engineId] : null;
        }
      }
      set
      {
        lock (Cache)
        {
          Cache[engineId] = value;
        }
      }
    }

    public IChannelProxy<ITopologyBusinessLayer> DefaultChannel
    {
      get => this[DefaultEngineId];
      set => this[DefaultEngineId] = value;
    }
  }
}
