namespace ValteMex.Orion.Core.Common.Swis
{
  using System;

  /// <summary>
  /// Represents a SWIS factory source
  /// </summary>
  public class SwisConnectionProxySource : ISwisConnectionProxySource
  {
    /// <summary>
    /// Gets the setFactory.
    /// </summary>
    /// <param name="info">
    /// The info.
    /// </param>
    /// <returns>
    /// The <see cref="ISwisConnectionProxyFactory"/>.
    /// </returns>
    public ISwisConnectionProxyFactory GetFactory(SwisConnectionProxyFactoryInfo info)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info", "SwisConnectionProxyFactoryInfo");
      }

      string serverName = info.ServerName;
      string bindConfig = info.BindConfig;

      // if user don't set the serverHost or server port than will be localhost host with default port
      if (string.IsNullOrEmpty(serverName))
      {
        serverName = "localhost";
      }

      string userName = info.UserName;
      // UserName and BindConfig cannot be combined. The user path also ignores PoolSize and uses
      // the default pool size.
      if (!string.IsNullOrEmpty(userName))
      {
        if (!string.IsNullOrEmpty(bindConfig))
        {
          throw new ArgumentException("Cannot use both UserName and BindConfig");
        }

        // The password is passed as given, even when null or empty.
        return new SwisConnectionProxyFactory(serverName, userName, info.Password);
      }

      // Without a binding configuration, the certificate factory with the requested pool size is
      // used.
      if (string.IsNullOrEmpty(bindConfig))
      {
        return new SwisConnectionProxyFactory(serverName, info.PoolSize);
      }

      return new SwisConnectionProxyFactory(serverName, bindConfig, info.PoolSize);
    }
  }
}
