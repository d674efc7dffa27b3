/*
 * Resolves a data access object of the requested type T.
 */
namespace ValteMex.Netflow.Common
{
    public interface IDALProvider
    {
        T GetDAL<T>();
    }
}
