/*
 * Contract for reading a lease package from local storage.
 */
namespace ValteMex.Orion.Licensing.LocalLeases
{
    public interface ILocalLeaseReader
    {
        LeasePackage GetLocalLeasePackage();
    }
}
