/*
 * Read-only source of a connection string, with no way to set it.
 */
namespace ValteMex.Orion.LogMgmt.Common.Storage
{
    public interface IConnectionStringProvider
    {
        string ConnectionString { get; }
    }
}
