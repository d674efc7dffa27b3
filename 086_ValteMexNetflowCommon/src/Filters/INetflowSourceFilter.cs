/*
 * Extends the netflow filter contract with a single long node ID.
 */
namespace ValteMex.Netflow.Common.Filters
{
    public interface INetflowSourceFilter:INetflowFilter
    {
        long NodeID { get; }
    }
}
