/*
 * Declares two directory lookups returned as path strings: a data directory and a local one.
 */
namespace ValteMex.Administration.DataProviders
{
    public interface IPersistenceDirectoryProvider
    {
        string GetDataDirectory();
        string GetLocalDirectory();
    }
}
