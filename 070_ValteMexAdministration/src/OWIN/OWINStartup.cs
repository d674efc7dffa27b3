/*
 * Builds the OWIN pipeline for the administration host. The pipeline runs an error page first,
 * then an inline middleware that answers unauthenticated requests with 401 and can trace the
 * others, then Web API with attribute routes and the injected filters, then two file servers over
 * embedded resources, then SignalR. Registration order is execution order, so the authentication
 * check runs before Web API, both file servers and SignalR. The pipeline is either passed to
 * WebApp.Start through Configuration or built into a standalone application delegate by
 * GetAppBuilder. Authentication is enforced only when the instance was built for the admin service
 * and neither the shared authentication state nor the options turn it off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Filters;
using System.Web.Security;
using Castle.Windsor;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin;
using Microsoft.Owin.Builder;
using Microsoft.Owin.Diagnostics;
using Microsoft.Owin.FileSystems;
using Microsoft.Owin.StaticFiles;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Owin;
using ValteMex.Administration.CentralizedUpgrade.Redirection;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer;
using ValteMex.Administration.Installer.WebApi.Filters;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.DependencyInjection;
using ServiceContainer = ValteMex.Administration.Utils.ServiceContainer;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Administration.OWIN
{
    internal class OWINStartup : IOWINStartup
    {
        private static readonly Log log = new Log();
        private readonly ICentralizedUpgradeAuthenticationState authenticationState;
        private readonly IEnumerable<IFilter> filters;
        private readonly IAuthenticationService authenticationService;
        private readonly IOptions options;
        /// <summary>
        /// When false, IsAuthenticated lets every request through and never looks at cookies.
        /// </summary>
        private readonly bool isAdminService;

        public OWINStartup(ICentralizedUpgradeAuthenticationState authenticationState, IEnumerable<IFilter> filters, IAuthenticationService authenticationService, IOptions options, bool isAdminService)
        {
            Require.NotNull(authenticationState, nameof(authenticationState));
            Require.NotNull(filters, nameof(filters));
            Require.NotNull(options, nameof(options));
            Require.NotNull(authenticationService, nameof(authenticationService));
            this.authenticationState = authenticationState;
            this.filters = filters;
            this.authenticationService = authenticationService;
            this.options = options;
            this.isAdminService = isAdminService;
        }

        /// <summary>
        /// Serves the assembly's embedded resources as static files and adds three headers to every
        /// file response so that browsers and proxies do not reuse a cached copy.
        /// </summary>
        private void UseAssemblyAsFileServer(IAppBuilder app, Assembly assembly, bool enableDirectoryBrowsing)
        {
            log.DebugFormat("Using '{0}' assembly as OWIN FileServer", assembly.GetName().Name);
            var options = new FileServerOptions
            {
                EnableDirectoryBrowsing = enableDirectoryBrowsing,
            };
            options.FileSystem = new EmbeddedResourceFileSystem(assembly);
            options.StaticFileOptions.OnPrepareResponse = context =>
            {
                context.OwinContext.Response.Headers.Add("Cache-Control", new[] { "no-cache", "no-store", "must-revalidate" });
                context.OwinContext.Response.Headers.Add("Pragma", new[] { "no-cache" });
                context.OwinContext.Response.Headers.Add("Expires", new[] { "0" });
            };
            app.UseFileServer(options);
        }

        /// <summary>
        /// Exposes PackageFileSystem under /package with directory listings on and no default
        /// documents. Files of unknown extension are served as application/octet-stream, where the
        /// static file middleware would otherwise answer 404 for them.
        /// </summary>
        private static void UsePackageFileServer(IAppBuilder app)
        {
            var options = new FileServerOptions
            {
                RequestPath = new PathString("/package"),
                EnableDefaultFiles = false,
                EnableDirectoryBrowsing = true,
                FileSystem = ServiceContainer.Resolve<PackageFileSystem>()
            };
            options.StaticFileOptions.ServeUnknownFileTypes = true;
            options.StaticFileOptions.DefaultContentType = "application/octet-stream";
            options.StaticFileOptions.OnPrepareResponse = context =>
            {
                // Indexer assignment sets each header to a single value and replaces any value
                // already present.
                context.OwinContext.Response.Headers["Pragma"] = "no-cache";
                context.OwinContext.Response.Headers["Cache-Control"] = "no-store";
                context.OwinContext.Response.Headers["Expires"] = "0";
            };
            app.UseFileServer(options);
        }

        public void Configuration(IAppBuilder app)
        {
            ErrorPageOptions ops = new ErrorPageOptions
            {
                ShowExceptionDetails = true
            };
            // Registered first so that it catches exceptions thrown by every later middleware and
            // renders them with their details.
            app.UseErrorPage(ops);

            // Inline middleware in which c is the request context and f runs the rest of the
            // pipeline. Returning without calling f ends the request here with status 401.
            app.Use(async (c, f) =>
            {
                if (!IsAuthenticated(c))
                {
                    log.Info("User is not authenticated. Will return 401");
                    c.Response.StatusCode = 401;
                    return;
                }

                // Tracing reads the whole request body into memory, so it runs only when trace
                // logging is enabled.
                if (log.IsTraceEnabled)
                {
                    await TraceRequest(c, f).ConfigureAwait(false);
                }
                else
                {
                    await f().ConfigureAwait(false);
                }
            });

            var config = new HttpConfiguration();
            // These filters apply globally to every Web API action.
            config.Filters.AddRange(filters);
            config.MapHttpAttributeRoutes();

            // The callback receives the Windsor container and routes controller activation and
            // action filter providers through it.
            ServiceContainer.RegisterDependencyContainer(container =>
            {
                config.DependencyResolver = new WindsorHttpDependencyResolver(container);
                WebApiWindsorActionFilterProvider.RegisterFilterProviders(config, container);
            });

            // DefaultContractResolver writes .NET member names unchanged instead of camel-casing
            // them.
            config.Formatters.JsonFormatter.SerializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new DefaultContractResolver(),
            };

            app.UseWebApi(config);
            // File servers come after Web API, so a request reaches them only when no route
            // handled it. This assembly's resources are searched before the installer assembly's.
            UseAssemblyAsFileServer(app, typeof(OWINStartup).Assembly, true);
            UseAssemblyAsFileServer(app, typeof(InstallerEngine).Assembly, true);
            app.MapSignalR();
        }

        /// <summary>
        /// Builds the same pipeline into a plain OWIN application delegate that can be hosted
        /// without WebApp.Start.
        /// </summary>
        public Func<IDictionary<string, object>, Task> GetAppBuilder()
        {
            AppBuilder appBuilder = new AppBuilder();
            Configuration(appBuilder);
            return appBuilder.Build();
        }

        /// <summary>
        /// Logs the request path, the POST or PUT body or the GET query, and the path again at the
        /// end. After the rest of the pipeline runs, any status of 400 or above is also logged as a
        /// warning.
        /// </summary>
        private async Task TraceRequest(IOwinContext context, Func<Task> f)
        {
            log.Trace($"Request begin '{context.Request.Path}'");

            string method = context.Request.Method;
            if (method == "POST" || method == "PUT")
            {
                StreamReader requestBody = new StreamReader(context.Request.Body);
                string bodyText = requestBody.ReadToEnd();
                log.Trace($"Request body: {bodyText}");
                // ReadToEnd consumed the original body, so without this replacement stream later
                // middleware would read an empty body.
                context.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(bodyText));
            }
            else if (method == "GET")
            {
                log.Trace($"Request query: {context.Request.QueryString}");
            }

            await f.Invoke();

            if (context.Response.StatusCode >= 400)
            {
                log.Warn($"Request '{context.Request.Path}' returning StatusCode '{context.Response.StatusCode}'");
            }

            log.Trace($"Request end '{context.Request.Path}'");
        }

        /// <summary>
        /// Checks in this order and allows at the first match: authentication does not apply (not
        /// the admin service, disabled in the shared state, or turned off by the option); the forms
        /// cookie is present and validates; the shared state enables this request by itself.
        /// Otherwise it logs whether the cookie was missing or rejected and denies the request.
        /// </summary>
        private bool IsAuthenticated(IOwinContext context)
        {
            if (!isAdminService || !authenticationState.AuthenticationEnabled || options.DisableSwaAuthentication)
            {
                return true;
            }

            // The cookie name comes from the forms authentication configuration, so it is the name
            // of the cookie issued by forms login.
            string cookieName = FormsAuthentication.FormsCookieName;
            string authCookieValue = context.Request.Cookies[cookieName];
            if (authCookieValue != null && authenticationService.ValidateCookie(authCookieValue))
            {
                return true;
            }

            if (authenticationState.IsEnabledForRequest(context.Request))
            {
                return true;
            }

            if (authCookieValue == null)
            {
                log.DebugFormat("Auth Cookie {0} N/A", cookieName);
            }
            else
            {
                log.DebugFormat("Auth Cookie {0} rejected", cookieName);
            }

            return false;
        }
    }
}
