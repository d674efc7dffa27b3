/*
 * Read-only view of a web port binding that gives the port number and protocol but not the
 * hostname.
 */
namespace ValteMex.Administration.Common.Host
{
    public interface IWebPortBinding
    {
        int Port { get; }
        string Protocol { get; }
    }
}
