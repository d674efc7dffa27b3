/*
 * Builds an ICredentialsManager bound to the data-accessor factory passed to Build.
 */
namespace ValteMex.NTM.Data.Credentials
{
    public interface ICredentialsManagerBuilder
    {
        ICredentialsManager Build(DataAccessorsFactoryBase factory);
    }
}
