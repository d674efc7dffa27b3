using ValteMex.NTM.Data.DAL;
using ValteMex.NTM.Data.DAL.Discovery;
using ValteMex.NTM.Data.DAL.Topology;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Data.DAL.Credentials;

namespace ValteMex.NTM.Data
{
  public abstract class DataAccessorsFactoryBase
  {
#pragma warning disable CA1051 // Do not declare visible instance fields

    //-------------------------------------------------------------------------

    protected StoreBase store;

    //-------------------------------------------------------------------------

    public abstract T GetDataAccessor<T>() where T : class;

    //-------------------------------------------------------------------------

    /// <summary>
    /// Determines if data access of this instance is already enlisted with underlying storage and ready to answer queries
    /// </summary>
    protected virtual bool IsInitialized { get; set; }

    //-------------------------------------------------------------------------

    /// <summary>
    /// Enlist data access instance with underlying storage and get ready to answer queries
    /// </summary>
    /// <param name="storage">The storage to PULL all instance data from</param>
    public virtual void Initialize(StoreBase storage)
    {
      store = storage;
      IsInitialized = true;
    }

    //-------------------------------------------------------------------------
  }
}
