/*
 * Each call builds a reader backed by a new lease store file.
 */
namespace ValteMex.Orion.Licensing.LocalLeases
{
    public class LocalLeaseReaderFactory : ILocalLeaseReaderFactory
    {
        public ILocalLeaseReader Create()
        {
            return new LocalLeaseReader(new LeaseStoreFile());
        }
    }
}
