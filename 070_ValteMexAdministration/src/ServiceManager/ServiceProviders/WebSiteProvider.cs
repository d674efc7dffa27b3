namespace ValteMex.Administration.ServiceManager.ServiceProviders
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Web.Administration;
    using ValteMex.Administration.Common.Host;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.ServiceManager;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Utils;
    using ValteMex.Administration.WindowsServices.Models;

    /// <summary>
    /// Finds the Orion website (Constants.WebsiteName) in IIS; it is listed and controlled as the
    /// service "OrionWebSite". Without IIS or the site, there is no website and no web service.
    /// </summary>
    internal class WebSiteProvider : IWebSiteProvider
    {
        private const string OrionWebSiteServiceName = "OrionWebSite";

        private readonly IWebSiteManager webSiteManager;
        private readonly ILogger log;

        public WebSiteProvider(IWebSiteManager webSiteManager, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(webSiteManager, nameof(webSiteManager));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.webSiteManager = webSiteManager;
            log = loggerFactory(GetType());
        }

        public WebSite TryGetWebSite()
        {
            try
            {
                var site = webSiteManager.FindSite(Constants.WebsiteName);
                if (site == null)
                {
                    return null;
                }

                var bindings = site.Bindings
                    .Where(b => b.IsIPPortHostBinding)
                    .Select(b => new WebPortBinding(b.Protocol, b.EndPoint.Port, string.IsNullOrEmpty(b.Host) ? "*" : b.Host))
                    .ToList();

                return new WebSite(site, webSiteManager.GetApplicationPool(site), bindings);
            }
            catch (Exception ex)
            {
                log.Error($"Cannot read website '{Constants.WebsiteName}'", ex);
                return null;
            }
        }

        public IOrionServiceController GetServiceController()
        {
            var webSite = TryGetWebSite();
            return webSite == null ? null : new IisWebSiteServiceController(webSite.Site, webSite.ApplicationPool);
        }

        public IEnumerable<OrionService> EnumerateWebServices()
        {
            var webSite = TryGetWebSite();
            if (webSite == null)
            {
                return Enumerable.Empty<OrionService>();
            }

            return new[]
            {
                new OrionService
                {
                    Type = ServiceType.IISWebSite,
                    ServiceName = OrionWebSiteServiceName,
                    DisplayName = webSite.Site.Name,
                    Status = ToServiceStatus(webSiteManager.GetSiteStatus(webSite.Site))
                }
            };
        }

        private static ServiceStatus ToServiceStatus(ObjectState state)
        {
            switch (state)
            {
                case ObjectState.Started:
                    return ServiceStatus.Running;
                case ObjectState.Starting:
                    return ServiceStatus.StartPending;
                case ObjectState.Stopped:
                    return ServiceStatus.Stopped;
                case ObjectState.Stopping:
                    return ServiceStatus.StopPending;
                default:
                    return ServiceStatus.Unknown;
            }
        }
    }
}
