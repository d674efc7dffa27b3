/*
 * Reports the current AppDomain as IIS-hosted when both its ".appDomain" and ".appId" data are
 * set; all callers share one instance.
 */
using System;

namespace ValteMex.Orion.PubSub.Implementation
{
    internal class OrionEndpointEnvironmentConfig : IEndpointEnvironmentConfiguration
    {
        public static IEndpointEnvironmentConfiguration Instance { get; } = new OrionEndpointEnvironmentConfig();

        public bool IsInternetInformationServiceHost
        {
            get
            {
                AppDomain appDomain = AppDomain.CurrentDomain;

                return appDomain.GetData(".appDomain") != null && appDomain.GetData(".appId") != null;
            }
        }
    }
}
