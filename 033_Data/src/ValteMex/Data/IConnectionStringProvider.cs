/*
 * Supplies the connection string that DatabaseFunctions reads and caches.
 */
namespace ValteMex.Data
{
    public interface IConnectionStringProvider
    {
        string ConnectionString { get; set; }
    }
}
