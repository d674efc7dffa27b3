/*
 * Supplies the ID and type of the current server.
 */
namespace ValteMex.ServiceDirectory
{
    public interface IServerInfoProvider
    {
        string CurrentServerId { get; }
        string CurrentServerType { get; }
    }
}
