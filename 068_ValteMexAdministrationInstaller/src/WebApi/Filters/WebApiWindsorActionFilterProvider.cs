/*
 * Replaces Web API's default action-descriptor filter provider with one that returns the same
 * filters, but only after the Windsor kernel has injected properties into each filter instance.
 * Call RegisterFilterProviders once while building the HttpConfiguration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using Castle.Windsor;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.Installer.WebApi.Filters
{
    public class WebApiWindsorActionFilterProvider : ActionDescriptorFilterProvider, IFilterProvider
    {
        private readonly IWindsorContainer container;

        public WebApiWindsorActionFilterProvider(IWindsorContainer container)
        {
            this.container = container;
        }

        public IEnumerable<FilterInfo> GetFilters(HttpConfiguration configuration, HttpActionDescriptor actionDescriptor)
        {
            // ToArray enumerates the base filters once, so the instances that receive injected
            // properties are the same ones returned to Web API.
            FilterInfo[] r = base.GetFilters(configuration, actionDescriptor).ToArray();
            foreach (var item in r)
            {
                container.Kernel.InjectProperties(item.Instance);
            }
            return r; 
        }

        public static void RegisterFilterProviders(HttpConfiguration config, IWindsorContainer container)
        {
            // The provider list is copied before the new provider is added. That way First below
            // finds the original default provider, not the new subclass, which would also pass the
            // "is ActionDescriptorFilterProvider" test. First throws if no default provider is
            // registered.
            var filterProviders = config.Services.GetFilterProviders().ToList();
            config.Services.Add(typeof(IFilterProvider), new WebApiWindsorActionFilterProvider(container));

            var defaultprovider =
              filterProviders.First(p => p is ActionDescriptorFilterProvider);
            config.Services.Remove(typeof(IFilterProvider), defaultprovider);
        }
    }
}
