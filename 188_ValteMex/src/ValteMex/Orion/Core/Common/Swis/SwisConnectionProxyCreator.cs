namespace ValteMex.Orion.Core.Common.Swis
{
  using System;
  using System.Security.Principal;

  using ValteMex.Orion.Core.Common.Indications;

  /// <summary>
  /// Represents a pool of SWIS connections (InformationService proxies)
  /// </summary>
  public class SwisConnectionProxyCreator : ISwisConnectionProxyCreator, InformationService.IInformationServiceProxyCreator
  {
    /// <summary>
    /// Factory method
    /// </summary>
    private readonly Func<SwisConnectionProxy> func;

    /// <summary>
    /// Factory method
    /// </summary>
    private readonly Func<IInformationServiceProxy2> oldFunc;

    /// <summary>
    /// Initializes a new instance of the <see cref="SwisConnectionProxyCreator"/> class
    /// </summary>
    /// <param name="func">
    /// The func.
    /// </param>
    [Obsolete]
    public SwisConnectionProxyCreator(Func<IInformationServiceProxy2> func)
    {
      if (func == null)
      {
        throw new ArgumentNullException("func");
      }

      this.oldFunc = func;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SwisConnectionProxyCreator"/> class
    /// </summary>
    /// <param name="func">
    /// The func.
    /// </param>
    public SwisConnectionProxyCreator(Func<SwisConnectionProxy> func)
    {
      if (func == null)
      {
        throw new ArgumentNullException("func");
      }

      this.func = func;
    }

    /// <summary>
    /// The create.
    /// </summary>
    /// <returns>
    /// InformationService proxy
    /// </returns>
    public IInformationServiceProxy2 Create()
    {
      // Only one of func and oldFunc is ever set, depending on the constructor, and the newer one
      // is preferred.
      if (this.func != null)
      {
        return this.func.Invoke();
      }

      return this.oldFunc.Invoke();
    }

    /// <summary>
    /// Creates a new SWIS connection
    /// </summary>
    /// <returns>InformationService proxy</returns>
    public SwisConnectionProxy CreateSwisConnection()
    {
      // Only the Func<SwisConnectionProxy> constructor can serve this method. An instance built
      // from the obsolete constructor always throws here.
      if (this.func == null)
      {
        throw new InvalidOperationException("Another constructor has to be called (Func<SwisConnectionProxy> func)");
      }

      return this.func.Invoke();
    }
  }
}
