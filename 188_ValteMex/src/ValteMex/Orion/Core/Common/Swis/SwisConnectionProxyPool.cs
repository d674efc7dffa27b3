namespace ValteMex.Orion.Core.Common.Swis
{
  using System;
  using System.Configuration;

  using ValteMex.Logging;
  using ValteMex.Orion.Common;
  using ValteMex.Data.SQL;
  using ValteMex.Orion.Core.Common.Indications;

  /// <summary>
  /// Represents a pool of SWIS connections (InformationService proxies)
  /// </summary>
  public class SwisConnectionProxyPool
  {
    /// <summary>
    /// Logger
    /// </summary>
    private static readonly Log log = new Log();

    /// <summary>
    /// The main SWIS <seealso cref="SwisConnectionProxyFactory"/>
    /// </summary>
    private static ISwisConnectionProxyFactory real;

    /// <summary>
    /// The main SWIS <seealso cref="SwisConnectionProxyFactory"/>
    /// </summary>
    private static ISwisConnectionProxyFactory mainPollerSWIS;

    /// <summary>
    /// Initializes static members of the <see cref="SwisConnectionProxyPool"/> class. 
    /// </summary>
    static SwisConnectionProxyPool()
    {
      // Runs once, before first use of the class. An exception outside the try block would leave
      // the type unusable.
      int poolSize;
      // A missing or non-numeric setting falls back to 10. Any value that parses, including zero
      // or a negative number, is used as is.
      if (!int.TryParse(ConfigurationManager.AppSettings["SwisInfoProxyPoolSize"], out poolSize))
      {
        poolSize = 10; // DefaultPoolSize
        log.InfoFormat("No override for SwisInfoProxyPoolSize, using default value {0}.", poolSize);
      }

      log.DebugFormat("Creating localhost SwisConnectionProxyFactory (poolsize: {0})", poolSize);

      real = new SwisConnectionProxyFactory("localhost", poolSize);

      // try retrieving the primary engine hostname - for main-poller API calls
      string primaryServerName = "localhost";

      try
      {
        // Any failure here, including a database error or a NULL server name, is caught below and
        // leaves "localhost" in place.
        object value = SqlHelper.ExecuteScalar(SqlHelper.GetTextCommand("Select ServerName From Engines WITH(NOLOCK) WHERE Engines.ServerType = 'Primary'"));

        if (DBNull.Value.Equals(value))
        {
          throw new InvalidOperationException("Can't resolve primary engine hostname - value is NULL");
        }

        primaryServerName = value.ToString();
      }
      catch (Exception ex)
      {
        // Because of the fallback, mainPollerSWIS is always constructed, pointing at localhost
        // when lookup fails.
        log.WarnFormat("Failed to retrieve main-poller hostname from database, defaulting to 'localhost': {0})", ex);
      }

      log.DebugFormat("Creating main-poller SwisConnectionProxyFactory (hostname: {0}, poolsize: {1})", primaryServerName, poolSize);

      mainPollerSWIS = new SwisConnectionProxyFactory(primaryServerName, poolSize);
    }

    /// <summary>
    /// Creates a new instance of a default SWIS connection proxy creator - primary engine, connection as currently impersonated identity
    /// </summary>
    /// <returns>a instance of new SwisConnectionPoolCreator</returns>
    public static ISwisConnectionProxyCreator GetCreator()
    {
      return new SwisConnectionProxyCreator(() =>
      {
        // The account is resolved on every Create call, not when GetCreator runs, so it follows
        // the identity current at that time.
        string username = AccountContext.GetAccountID();
        // Account IDs with this prefix, compared without regard to case, are treated as SYSTEM.
        if (username != null && username.StartsWith("CN=ValteMex-Orion;", StringComparison.OrdinalIgnoreCase))
        {
          username = "SYSTEM";
        }

        log.DebugFormat("GetCreator(): Creating default localhost SWIS connection channel (resolved username: {0})", username ?? "null");

        // A null name and an exact, case-sensitive "SYSTEM" both get an unimpersonated connection.
        if ((username != null) && !username.Equals("SYSTEM"))
        {
          return real.CreateConnection(username);
        }

        return real.CreateConnection();
      });
    }

    /// <summary>
    /// Creates a new instance of a SYSTEM SWIS connection proxy creator - primary engine, SYSTEM (localhost) credentials
    /// </summary>
    /// <returns>a instance of new SwisConnectionPoolCreator</returns>
    public static ISwisConnectionProxyCreator GetSystemCreator()
    {
      log.Debug("GetSystemCreator(): Creating localhost SWIS connection channel for SYSTEM");
      return new SwisConnectionProxyCreator(() => real.CreateConnection());
    }

    /// <summary>
    /// Creates a new instance of a user-specific SWIS connection proxy creator - primary engine, user account credentials
    /// </summary>
    /// <param name="userName">the username</param>
    /// <returns>an instance of <see cref="ISwisConnectionProxyCreator"/></returns>
    /// <exception cref="ArgumentException">thrown when username is null or empty</exception>
    public static ISwisConnectionProxyCreator GetCreatorForUser(string userName)
    {
      log.DebugFormat("GetCreatorForUser: Creating localhost SWIS connection channel for user (username: {0})", userName ?? "null");

      // Checked when the creator is built, so a bad name fails here rather than on the first
      // connection.
      if (string.IsNullOrWhiteSpace(userName))
      {
        throw new ArgumentException($"userName argument ('{userName ?? "null"}') is not correct");
      }

      return new SwisConnectionProxyCreator(() => real.CreateConnection(userName));
    }

    /// <summary>
    /// Creates a new instance of main-poller SYSTEM SWIS connection proxy creator - main-poller, SYSTEM (localhost) credentials
    /// </summary>
    /// <returns>a instance of new SwisConnectionPoolCreator</returns>
    public static ISwisConnectionProxyCreator GetMainPollerSystemCreator()
    {
      log.Debug("GetMainPollerSystemCreator(): Creating main-poller SWIS connection channel for SYSTEM");
      return new SwisConnectionProxyCreator(() => mainPollerSWIS.CreateConnection());
    }
  }
}
