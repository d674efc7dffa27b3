/*
 * Extends the netflow filter contract with a single long class ID.
 */
namespace ValteMex.Netflow.Common.Filters
{
    public interface INetflowCBQoSClassMapFilter : INetflowFilter
    {
        long ClassID { get; }
    }
}
