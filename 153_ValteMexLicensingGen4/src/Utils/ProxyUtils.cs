/*
 * Applies proxy settings from a ProxyDetails to WCF clients. ConfigureBinding sets the
 * BasicHttpBinding's proxy use, address and credential type, and ConfigureCredential copies the
 * username and password to match. SetProxyDetails installs a proxy-config object on an online
 * service. The first two methods treat a null details object as a request with no explicit proxy.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Security;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Management;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Utils
{
    public static class ProxyUtils
    {
        /// <summary>
        /// Three cases are checked in order. Forbidden proxy use turns off all proxy use. A missing
        /// proxy URI falls back to the system default proxy with Windows authentication. Otherwise
        /// the given URI is used, with Basic authentication only when a username is set. Null
        /// details lands in the second case.
        /// </summary>
        public static void ConfigureBinding(BasicHttpBinding binding, ProxyDetails details)
        {
            if (details?.DisallowProxyUse == true)
            {
                binding.UseDefaultWebProxy = false;
                return;
            }

            if (string.IsNullOrWhiteSpace(details?.ProxyUri))
            {
                binding.UseDefaultWebProxy = true;
                binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Windows;
            }
            else
            {
                binding.UseDefaultWebProxy = false;
                binding.ProxyAddress = new Uri(details.ProxyUri);
                binding.Security.Transport.ProxyCredentialType = string.IsNullOrWhiteSpace(details.Username) ? HttpProxyCredentialType.None : HttpProxyCredentialType.Basic;
            }
        }

        /// <summary>
        /// The credential is filled only when proxy use is allowed and a username is present, and
        /// the password is copied as it stands. The method returns true on every path, so the
        /// result tells the caller nothing.
        /// </summary>
        public static bool ConfigureCredential(UserNamePasswordClientCredential clientCredential, ProxyDetails details)
        {
            if (details?.DisallowProxyUse != true)
            {
                if (!string.IsNullOrWhiteSpace(details?.Username))
                {
                    clientCredential.UserName = details.Username;
                    clientCredential.Password = details.Password;
                }
            }

            return true;
        }

        /// <summary>
        /// Sets the proxy config related to online services.
        /// </summary>
        /// <param name="onlineService">Online service to be configured</param>
        /// <param name="details">Proxy details</param>
        /// <param name="canBeSaved">tells wheter proxy details should be saved to registry</param>
        public static void SetProxyDetails([NotNull]this IOnlineManagement onlineService, [NotNull]ProxyDetails details, bool canBeSaved = true)
        {
            if (onlineService == null) throw new ArgumentNullException(nameof(onlineService));
            if (details == null) throw new ArgumentNullException(nameof(details));

            // Each lambda captures details itself, so the config reads that same object whenever
            // it is invoked.
            onlineService.ProxyConfig = canBeSaved ? new EditorProxyConfig(() => details) : new DefaultProxyConfig(() => details);
        }
    }
}
