/*
 * Holds proxy settings, an address and port with optional credentials, and joins address and port
 * into one string.
 */
namespace ValteMex.Licensing.Framework
{
  public class ProxyDetails
  {
    private string _address;
    private string _port;
    private string _userName;
    private string _password;

    /// <summary>
    /// With this constructor, UserName and Password stay null.
    /// </summary>
    public ProxyDetails(string address, string port)
      {
        _address = address;
        _port = port;
      }

    public ProxyDetails(string address, string port, string userName, string password)
        : this(address, port)
    {
      _userName = userName;
      _password = password;
    }

    public string ProxyAddress
    {
      // For example, address "proxy" and port "8080" give "proxy:8080".
      get { return string.Format("{0}:{1}", _address, _port); }
    }

    public string UserName
    {
      get { return _userName; }

    }

    public string Password
    {
      get { return _password; }

    }
  }
}
