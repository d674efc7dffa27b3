/*
 * Contract for producing a local lease reader on demand.
 */
namespace ValteMex.Orion.Licensing.LocalLeases
{
    public interface ILocalLeaseReaderFactory
    {
        ILocalLeaseReader Create();
    }
}
