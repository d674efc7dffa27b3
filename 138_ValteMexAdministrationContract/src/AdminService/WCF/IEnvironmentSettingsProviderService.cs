/*
 * WCF contract with one call that gives remote callers WebsiteSettings for the Orion website.
 */
using System.ServiceModel;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Contract.AdminService.WCF
{
    [ServiceContract]
    public interface IEnvironmentSettingsProviderService
    {
        [OperationContract]
        WebsiteSettings GetOrionWebsiteSettings();
    }
}
