namespace ValteMex.Orion.Core.Common.Swis
{
  using System;

  /// <summary>
  /// Makes information service connections, as the system account or on behalf of a user.
  /// </summary>
  public interface ISwisConnectionProxyFactory : IDisposable
  {
    SwisConnectionProxy CreateConnection();

    SwisConnectionProxy CreateConnection(string userName);
  }

  public interface ISwisConnectionProxyCreator
  {
    SwisConnectionProxy CreateSwisConnection();
  }

  /// <summary>
  /// Gives the connection factory for a server, user or binding configuration.
  /// </summary>
  public interface ISwisConnectionProxySource
  {
    ISwisConnectionProxyFactory GetFactory(SwisConnectionProxyFactoryInfo info);
  }

  public class SwisConnectionProxyFactoryInfo
  {
    public string ServerName { get; set; }

    public string BindConfig { get; set; }

    public string UserName { get; set; }

    public string Password { get; set; }

    public int PoolSize { get; set; }
  }
}
