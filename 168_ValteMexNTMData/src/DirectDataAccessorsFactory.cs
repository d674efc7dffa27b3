/*
 * Hands out data accessor objects bound to the storage that the base class Initialize stored.
 * GetDataAccessor compares the requested type argument with a fixed chain of interfaces, creates a
 * new concrete accessor for the match, initializes it with the stored store and returns it as T.
 * Initialize must run before any request, and each call builds a new instance; nothing is cached
 * or shared between calls.
 */
using ValteMex.NTM.Data.DAL;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.DAL.Credentials;
using ValteMex.NTM.Data.DAL.Discovery;
using ValteMex.NTM.Data.DAL.Topology;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using System;
using ValteMex.NTM.Data.DAL.Credentials.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;

namespace ValteMex.NTM.Data
{
  /// <summary>
  /// <seealso cref="DataAccessorsFactoryBase.GetDataAccessor{T}"/>
  /// </summary>
  public class DirectDataAccessorsFactory : DataAccessorsFactoryBase
  {
    /// <summary>
    /// Matching uses exact type identity, so only the listed interfaces resolve.
    /// GetDataAccessor&lt;IVlanDataAccessor&gt;() reaches the VlanDAL branch, but
    /// GetDataAccessor&lt;VlanDAL&gt;() or a base interface of IVlanDataAccessor matches nothing
    /// and ends in the ArgumentException at the bottom.
    /// </summary>
    public override T GetDataAccessor<T>()
    {
      // The base Initialize sets store and this flag together, so this check keeps accessors from
      // being bound to a store that was never assigned.
      if (!IsInitialized)
        throw new InvalidOperationException("not initialized");

      // Because the checks compare exact types, at most one branch can match a given T, and the
      // order of the branches does not change the result.
      if (typeof(T) == typeof(ICustomPropertiesDataAccessor))
      {
        // The new accessor is bound to the shared store before it is returned, and the caller
        // receives the only reference to it.
        var accessor = new CustomPropertiesDAL();
        accessor.Initialize(store);
        // The as cast yields null rather than throwing if the concrete class does not implement T,
        // so each branch relies on pairing an interface with a class that implements it.
        return accessor as T;
      }

      if (typeof(T) == typeof(IJobProfileDataAccessor))
      {
        var accessor = new JobProfileDAL();
        accessor.Initialize(store);
        return accessor as T;
      }
      
      if (typeof(T) == typeof(INodeRolesDataAccessor))
      {
        var accessor = new NodeRolesDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IMapDetailsDataAccessor))
      {
        var accessor = new MapDetailsDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(ICOREConnectionDetailsDataAccessor))
      {
        var accessor = new COREConnectionDetailsDAL();
        accessor.Initialize(store);
        return accessor as T;
      }
      #region Topology ##################################################################################################
      // The topology branches below follow the same create, initialize and return pattern, each
      // mapping one topology interface to its own accessor class.
      if (typeof(T) == typeof(ICdpDataAccessor))
      {
        var accessor = new NodeCiscoCdpEntriesDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IBridgeDataAccessor))
      {
        var accessor = new NodeL2ConnectionDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(ILacpDataAccessor))
      {
        var accessor = new LacpEtherchannelDAL();
        accessor.Initialize(store);
        return accessor as T;
      }
      
      if (typeof(T) == typeof(IEtherchannelDataAccessor))
      {
        var accessor = new EtherchannelDAL();
        accessor.Initialize(store);
        return accessor as T;
      }
        
      if (typeof(T) == typeof(IPagpDataAccessor))
      {
        var accessor = new PagpEtherchannelDAL();
        accessor.Initialize(store);
        return accessor as T;
      }
      
      if (typeof(T) == typeof(IArpCacheDataAccessor))
      {
        var accessor = new NodeL3EntriesDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(ILldpDataAccessor))
      {
        var accessor = new NodeLldpEntriesDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IMacDataAccessor))
      {
        var accessor = new NodeMacAddressDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IIpAddressesDataAccessor))
      {
        var accessor = new NodeIPAddressesDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      // IConnectionsDataAccessor is served by TopologyDataDAL, whose class name does not follow
      // the interface name.
      if (typeof(T) == typeof(IConnectionsDataAccessor))
      {
        var accessor = new TopologyDataDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IPortToInterfaceMapDataAccessor))
      {
        var accessor = new PortToInterfaceMapDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IRoutingDataAccessor))
      {
        var accessor = new RoutingDataDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IStpDataAccessor))
      {
        var accessor = new StpDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IVlanDataAccessor))
      {
        var accessor = new VlanDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IMergingFilterDataAccessor))
      {
        var accessor = new MergingFiltersDAL();
        accessor.Initialize(store);
        return accessor as T;
      }
      #endregion #################################################################################################
      // The credential branches map the SNMP v2, SNMP v3 and username/password interfaces to their
      // credential accessors, each bound to the same store.
      if (typeof(T) == typeof(ISnmpV2DataAccessor))
      {
        var accessor = new SnmpV2CredentialsDAL();
        accessor.Initialize(store);
        return accessor as T;
      }
      
      if (typeof(T) == typeof(ISnmpV3DataAccessor))
      {
        var accessor = new SnmpV3CredentialsDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IUsernamePasswordDataAccessor))
      {
        var accessor = new UsernameCredentialsDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      #region Discovery ##################################################################################################
      // The discovery branches below serve discovered interfaces, nodes, pollers, volumes, history
      // and the VIM accessors.
      if (typeof(T) == typeof(IDiscoveredInterfacesDataAccessor))
      {
        var accessor = new DiscoveredInterfacesDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IDiscoveredNodesDataAccessor))
      {
        var accessor = new DiscoveredNodesDAL();
        accessor.Initialize(store);
        return accessor as T;
      }
      
      // This interface is distinct from IDiscoveredNodesDataAccessor and is served by its own
      // class, so callers must ask for the exact interface they need.
      if (typeof(T) == typeof(IDiscoveredNodesOriginalDataAccessor))
      {
        var accessor = new DiscoveredNodesOriginalDataDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IDiscoveredPollersDataAccessor))
      {
        var accessor = new DiscoveredPollersDAL();
        accessor.Initialize(store);
        return accessor as T;
      }
      
      if (typeof(T) == typeof(IDiscoveredVolumesDataAccessor))
      {
        var accessor = new DiscoveredVolumesDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IDiscoveryHistoryDataAccessor))
      {
        var accessor = new DiscoveryHistoryDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IVimUriDataAccessor))
      {
        var accessor = new VimServiceUriDAL();
        accessor.Initialize(store);
        return accessor as T;
      }

      if (typeof(T) == typeof(IVimDataAccessor))
      {
        var accessor = new VimDiscoveryDAL();
        accessor.Initialize(store);
        return accessor as T;
      }
      #endregion ################################################################################################

      // Reached for any T without a branch above; supporting a new accessor interface means adding
      // a matching branch before this line.
      throw new ArgumentException("Unknown type");
    }
  }
}
