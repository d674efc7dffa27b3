/*
 * Adds an unknown-application flag to the general netflow filter contract.
 */
namespace ValteMex.Netflow.Common.Filters
{
    public interface INetflowApplicationFilter:INetflowFilter 
    {
        bool ExistUnknownApplication { get; }
    }
}
