/*
 * Declares one parameterless Create returning an IUnitOfWork, which callers dispose because it is
 * IDisposable.
 */
namespace ValteMex.Administration.DataProviders.SqlClient
{
    public interface IUnitOfWorkFactory
    {
        IUnitOfWork Create();
    }
}
