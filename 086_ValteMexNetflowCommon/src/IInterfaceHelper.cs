/*
 * Looks up an interface's display name from its numeric ID.
 */
namespace ValteMex.Netflow.Common
{
    public interface IInterfaceHelper
    {
        string GetInterfaceName(long interfaceId);
    }
}
