/*
 * Chooses a modules-info provider. The parameterless overload queries the local server. The engine
 * and website overloads validate their argument and return a remote provider aimed at the engine's
 * IP address or the website's server name.
 */
using System;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public static class ModulesInfoProviderFactory
    {
        public static IModulesInfoProvider Create()
        {
            return new ModulesInfoProvider();
        }

        public static IModulesInfoProvider Create(EngineInfo engine)
        {
            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            // A null or empty target is rejected here, so a remote provider is never built without
            // a server to reach.
            if (string.IsNullOrEmpty(engine.IpAddress))
            {
                throw new ArgumentException("IP Address can not be empty");
            }

            return new RemoteModulesInfoProvider(engine.IpAddress);
        }

        public static IModulesInfoProvider Create(WebSiteInfo website)
        {
            if (website == null)
            {
                throw new ArgumentNullException("website");
            }

            if (string.IsNullOrEmpty(website.ServerName))
            {
                throw new ArgumentException("Website server name can not be empty");
            }

            return new RemoteModulesInfoProvider(website.ServerName);
        }
    }
}
