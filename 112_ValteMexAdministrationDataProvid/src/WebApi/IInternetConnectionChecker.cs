/*
 * Declares one parameterless bool check of internet connectivity.
 */
namespace ValteMex.Administration.DataProviders.WebApi
{
    public interface IInternetConnectionChecker
    {
        bool CheckConnection();
    }
}
