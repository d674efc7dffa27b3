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

  /// <summary>
  /// Makes information service connections; Create gives the same connection as its older
  /// proxy interface.
  /// </summary>
  public interface ISwisConnectionProxyCreator : InformationService.IInformationServiceProxyCreator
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
