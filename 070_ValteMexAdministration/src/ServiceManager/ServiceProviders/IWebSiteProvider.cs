/*
 * Declares three lookups: an attempt to get a WebSite, a service controller typed from the
 * WindowsServices models namespace, and an enumeration of OrionService entries.
 */
namespace ValteMex.Administration.ServiceManager.ServiceProviders
{
    using System.Collections.Generic;
    using System.DirectoryServices;
    using ValteMex.Administration.Contract.ServiceManager;

    internal interface IWebSiteProvider
    {
        WebSite TryGetWebSite();
        global::ValteMex.Administration.WindowsServices.Models.IOrionServiceController GetServiceController();
        IEnumerable<OrionService> EnumerateWebServices();
    }
}
