using System;

using ValteMex.Orion.ActiveDiagnostics.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Factory for creating implementations of <see cref="IModulesInfoProvider"/>
    /// </summary>
    public static class ModulesInfoProviderFactory
    {
        /// <summary>
        /// Factory Method to return a default instance of ModulesInfoProvider for retrieving installed modules info.
        /// </summary>
        /// <returns>The <see cref="IModulesInfoProvider"/>.</returns> 
        public static IModulesInfoProvider Create()
        {
            // The local provider falls back to the registry and then to a Core-only entry.
            return new ModulesInfoProvider();
        }

        /// <summary>
        /// Factory Method to return an instance of ModulesInfoProvider for retrieving installed modules info for a remote engine.
        /// </summary>
        /// <param name="engine">The Engine.</param>
        /// <returns>The <see cref="IModulesInfoProvider"/>.</returns>
        public static IModulesInfoProvider Create(EngineInfo engine)
        {
            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            // Checked here because RemoteModulesInfoProvider stores the address without validating
            // it.
            if (string.IsNullOrEmpty(engine.IpAddress))
            {
                throw new ArgumentException("IP Address can not be empty");
            }

            // This provider returns null on any failure, unlike the local one.
            return new RemoteModulesInfoProvider(engine.IpAddress);
        }

        /// <summary>
        /// Factory Method to return an instance of ModulesInfoProvider for retrieving installed modules info for a remote Orion web site.
        /// </summary>
        /// <param name="website">The WEb Site.</param>
        /// <returns>The <see cref="IModulesInfoProvider"/>.</returns>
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

            // The server name serves as the connection target in the same way an engine IP address
            // does.
            return new RemoteModulesInfoProvider(website.ServerName);
        }
    }
}
