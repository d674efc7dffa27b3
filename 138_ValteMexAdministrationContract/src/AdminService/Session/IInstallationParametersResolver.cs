/*
 * Declares a single call that returns InstallationParameters without taking any arguments from the
 * caller.
 */
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    public interface IInstallationParametersResolver
    {
        InstallationParameters GetParameters();
    }
}
