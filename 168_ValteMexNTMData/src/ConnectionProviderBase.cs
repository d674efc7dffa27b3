using System;
using System.Data;
using System.Data.Common;

using ValteMex.NTM.Data.DataBaseUpdater;

namespace ValteMex.NTM.Data
{
  //---------------------------------------------------------------------------

  /// <summary>
  /// The contract that connection providers need to honor to work with NTM data access layer. Each storage type requires an own connection provider.
  /// </summary>
  public abstract class ConnectionProviderBase : IDisposable
  {
    //-------------------------------------------------------------------------

    /// <summary>
    /// Database connection object
    /// The calling code is responsible for wrapping this object in a <code>using</code> block in order to guarantee this object its timely disposal or partial usage (for singleton based DB drivers, i.e. SQLite)
    /// The providing code must guarantee that a newly outputed connection will not conflict with that already existing 
    /// The connection behavior is guaranted to be <code>CommandBehavior.Default</code>
    /// The calling code must not depend on the fact that this connection is currently open or closed, it must call <code>open()</code> it just itself on the connection object
    /// The calling code must not rely on the fact that the connection returned by each providers invokation is the same connection - even though it might be a singleton
    /// </summary>
    public abstract DbConnection OpenConnection { get; }

    //-------------------------------------------------------------------------

    /// <summary>
    /// This property is provided for debug and troubleshooting purposes. It might return this database location, file name, connection string or whatever source the ConnectionProper implementation is taking its possibly long configuration data from. 
    /// Returns empty string if unavailable.
    /// </summary>
    public abstract string DataSourceName { get; }

    //-------------------------------------------------------------------------

    /// <summary>
    /// Method creates database, if it absent.
    /// </summary>
    public abstract void CreateTargetDatabase();

    //-------------------------------------------------------------------------

    public abstract void Dispose();

    //-------------------------------------------------------------------------

    /// <summary>
    /// Provides inheriter backing database engine initialized parameter
    /// </summary>
    /// <param name="name">naming prefix will be automatically added before providing this value to the backing engine encoder.</param>
    /// <param name="value">the raw value</param>
    /// <returns>fully initialize parameter object that can be passed to command instance</returns>
    public abstract DbParameter ProvideDbParameter(string name, object value);

    //-------------------------------------------------------------------------

    public abstract DbParameter ProvideDbParameter(string name, DbType value);

    //-------------------------------------------------------------------------

    public abstract DbParameter ProvideDbParameter(string name, DbType type, int length, object value);

    //-------------------------------------------------------------------------

    public abstract DbParameter ProvideNoValueDbParameter(string name, DbType type, int length);

    //-------------------------------------------------------------------------

    public abstract DbParameter ProvideDbParameter(string name, DbType type, object value);

    //-------------------------------------------------------------------------

    public abstract DbDataAdapter ProvideDbDataAdapter(DbCommand command);

    //-------------------------------------------------------------------------

    public abstract IMapVersionUpdater ProvideMapUpdater();

    //-------------------------------------------------------------------------
  }

  //---------------------------------------------------------------------------
}
