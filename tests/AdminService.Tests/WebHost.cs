using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Filters;
using Castle.Windsor;
using Microsoft.Owin.Hosting;
using Owin;
using ValteMex.Administration.Utils.DependencyInjection;

namespace AdminService.Tests
{
    /// <summary>
    /// The administration service's web host (070 OWINStartup) as far as the API controllers need it:
    /// attribute routes, the container's filters and controllers, on 127.0.0.1.
    /// </summary>
    internal sealed class WebHost : IDisposable
    {
        private readonly IDisposable app;

        public WebHost(IWindsorContainer container)
        {
            int port = global::Shared.FreePort.OnLoopback();

            string address = "http://127.0.0.1:" + port + "/";
            app = WebApp.Start(address, builder =>
            {
                var config = new HttpConfiguration();
                config.Filters.AddRange(container.ResolveAll<IFilter>());
                config.MapHttpAttributeRoutes();
                config.DependencyResolver = new WindsorHttpDependencyResolver(container);
                builder.UseWebApi(config);
            });
            Client = new HttpClient { BaseAddress = new Uri(address) };
        }

        public HttpClient Client { get; }

        public void Dispose()
        {
            Client.Dispose();
            app.Dispose();
        }
    }
}
