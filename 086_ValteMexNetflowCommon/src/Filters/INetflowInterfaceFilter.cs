/*
 * Extends the netflow filter contract with a single long interface ID.
 */
namespace ValteMex.Netflow.Common.Filters
{
    public interface INetflowInterfaceFilter : INetflowFilter
    {
        long InterfaceID { get; }
    }
}
