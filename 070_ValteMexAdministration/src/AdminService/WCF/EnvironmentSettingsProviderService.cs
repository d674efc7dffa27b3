/*
 * Reads the IIS configuration of the website named by Constants.WebsiteName and returns it to WCF
 * callers as a WebsiteSettings object. GetOrionWebsiteSettings opens a ServerManager, finds the
 * site by case-insensitive name, and converts each binding into protocol, address, port and host.
 * It then reads the anonymous, forms and Windows authentication states and the SSL flags from the
 * site's web configuration. Each of those readers logs an error and returns Unknown or null when
 * its setting cannot be read, so one unreadable setting does not fail the call. A missing site
 * gives null, and any exception is logged and sent to the caller as a FaultException.
 */
using System;
using System.Linq;
using System.Net;
using System.ServiceModel;
using Microsoft.Web.Administration;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.AdminService.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true,
        UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class EnvironmentSettingsProviderService : IEnvironmentSettingsProviderService
    {
        private readonly ILogger _logger;

        public EnvironmentSettingsProviderService(Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            // The logger is created for this concrete type rather than the runtime type, after a
            // null check on the factory.
            _logger = loggerFactory.Invoke(typeof(EnvironmentSettingsProviderService));
        }

        public WebsiteSettings GetOrionWebsiteSettings()
        {
            _logger.DebugFormat("Called {0} service method.", nameof(GetOrionWebsiteSettings));

            try
            {
                // The ServerManager is disposed when the block exits, including when a binding
                // conversion or reader throws.
                using (var manager = new ServerManager())
                {
                    var site = manager.Sites.FirstOrDefault(s => s.Name.Equals(Constants.WebsiteName, StringComparison.OrdinalIgnoreCase));

                    // A missing site is not treated as an error: the caller gets null and only a
                    // warning is logged.
                    if (site == null)
                    {
                        _logger.WarnFormat("Website {0} not found.", Constants.WebsiteName);
                        return null;
                    }

                    var config = site.GetWebConfiguration();

                    return new WebsiteSettings
                    {
                        Name = site.Name,
                        Bindings = site.Bindings.Select(ToWebsiteBinding).ToList(),
                        AnonymousAuthenticationState = TryGetAnonymousAuthenticationState(config),
                        FormsAuthenticationState = TryGetFormsAuthenticationState(config),
                        WindowsAuthenticationState = TryGetWindowsAuthenticationState(config),
                        SslFlags = TryGetSslFlags(config),
                    };
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed getting Orion Website settings.", ex);

                // The caught exception becomes the fault detail, with the same message as the log
                // entry.
                throw new FaultException<Exception>(ex, "Failed getting Orion Website settings.");
            }
        }

        /// <summary>
        /// IP-based bindings take the address and port from EndPoint, and IPAddress.Any is shown as
        /// "*". Other bindings split BindingInformation on ':'. For example, "808:*" becomes port
        /// 808 with an empty address, and "*:80:" splits into three parts, giving address "*" and
        /// port 80. A string without ':' becomes the address with port 0. A non-numeric second part
        /// makes int.Parse throw, which the caller turns into a fault.
        /// </summary>
        private static WebsiteBinding ToWebsiteBinding(Binding binding)
        {
            string ipAddress;
            int port;

            if (binding.IsIPPortHostBinding)
            {
                ipAddress = Equals(binding.EndPoint.Address, IPAddress.Any) ? "*" : binding.EndPoint.Address.ToString();
                port = binding.EndPoint.Port;
            }
            else
            {
                var values = binding.BindingInformation.Split(':');

                if (values.Length == 2 && int.TryParse(values[0], out var portFirst))
                {
                    // Form "port:host", for example "808:*", carries no address.
                    ipAddress = string.Empty;
                    port = portFirst;
                }
                else
                {
                    ipAddress = values.Length >= 1 ? values[0] : string.Empty;
                    port = values.Length >= 2 ? int.Parse(values[1]) : 0;
                }
            }

            return new WebsiteBinding
            {
                Protocol = binding.Protocol,
                IpAddress = ipAddress,
                Port = port,
                Host = binding.Host,
                CertificateHash = binding.CertificateHash,
                CertificateStoreName = binding.CertificateStoreName
            };
        }

        /// <summary>
        /// The enabled attribute must parse as a bool from its string form. A missing section, a
        /// missing attribute or an unparsable value logs an error and yields Unknown.
        /// </summary>
        private WebsiteAuthenticationModeState TryGetAnonymousAuthenticationState(Configuration config)
        {
            const string sectionPath = @"system.webServer/security/authentication/anonymousAuthentication";
            const string attributeName = "enabled";

            var attribute = config.GetSection(sectionPath)?.GetAttribute(attributeName);

            if (attribute != null && bool.TryParse(attribute.Value.ToString(), out var enabled))
            {
                return enabled ? WebsiteAuthenticationModeState.Enabled : WebsiteAuthenticationModeState.Disabled;
            }

            LogErrorReadingWebConfig(sectionPath, attributeName);

            return WebsiteAuthenticationModeState.Unknown;
        }

        /// <summary>
        /// Mode is read as an integer from the attribute's string form. The value 3 maps to Enabled
        /// and any other integer to Disabled, while a non-numeric value or a missing section or
        /// attribute yields Unknown.
        /// </summary>
        private WebsiteAuthenticationModeState TryGetFormsAuthenticationState(Configuration config)
        {
            const string sectionPath = @"system.web/authentication";
            const string attributeName = "mode";

            var attribute = config.GetSection(sectionPath)?.GetAttribute(attributeName);

            if (attribute != null && int.TryParse(attribute.Value.ToString(), out var mode))
            {
                return mode == 3 ? WebsiteAuthenticationModeState.Enabled : WebsiteAuthenticationModeState.Disabled;
            }

            LogErrorReadingWebConfig(sectionPath, attributeName);

            return WebsiteAuthenticationModeState.Unknown;
        }

        /// <summary>
        /// Follows the same parsing and fallback as the anonymous reader, applied to the Windows
        /// authentication section.
        /// </summary>
        private WebsiteAuthenticationModeState TryGetWindowsAuthenticationState(Configuration config)
        {
            const string sectionPath = @"system.webServer/security/authentication/windowsAuthentication";
            const string attributeName = "enabled";

            var attribute = config.GetSection(sectionPath)?.GetAttribute(attributeName);

            if (attribute != null && bool.TryParse(attribute.Value.ToString(), out var enabled))
            {
                return enabled ? WebsiteAuthenticationModeState.Enabled : WebsiteAuthenticationModeState.Disabled;
            }

            LogErrorReadingWebConfig(sectionPath, attributeName);

            return WebsiteAuthenticationModeState.Unknown;
        }

        /// <summary>
        /// Only a value boxed as int is accepted. Any other type, or a missing section or
        /// attribute, logs an error and returns null instead of Unknown.
        /// </summary>
        private int? TryGetSslFlags(Configuration config)
        {
            const string sectionPath = @"system.webServer/security/access";
            const string attributeName = "sslFlags";

            var attribute = config.GetSection(sectionPath)?.GetAttribute(attributeName);

            if (attribute?.Value is int flags)
            {
                return flags;
            }

            LogErrorReadingWebConfig(sectionPath, attributeName);

            return null;
        }

        private void LogErrorReadingWebConfig(string sectionPath, string attributeName)
        {
            _logger.ErrorFormat("Could not read website configuration. Section: {0}, Attribute: {1}.", sectionPath, attributeName);
        }
    }
}
