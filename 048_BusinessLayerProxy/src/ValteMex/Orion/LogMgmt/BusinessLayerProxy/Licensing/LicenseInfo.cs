/*
 * Answers licensing questions by asking the log management business layer service. Every method
 * opens a fresh proxy from the injected factory without an engine id, so the call goes to the
 * local or primary engine. Each method makes one service call and disposes the proxy when the
 * using block ends. Nothing is cached, so two calls may see different answers.
 */
using System;
using System.Collections.Generic;
using ValteMex.ApiProxyFactory;
using ValteMex.Orion.LogMgmt.Contract;
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;


namespace ValteMex.Orion.LogMgmt.BusinessLayerProxy.Licensing
{
    public class LicenseInfo : ILicenseInfo
    {
        private readonly ILogMgmtBusinessLayerProxyFactory businessLayerProxyFactory;

        /// <summary>
        /// Builds an instance outside the container, bound to the shared singleton factory.
        /// </summary>
        public static ILicenseInfo CreateInstance()
        {
            return new LicenseInfo(LogMgmtBusinessLayerProxyFactory.Instance);
        }

        public LicenseInfo(ILogMgmtBusinessLayerProxyFactory businessLayerProxyFactory)
        {
            // A null factory is rejected here, so the methods below can call Create without
            // further checks.
            this.businessLayerProxyFactory = businessLayerProxyFactory ?? throw new ArgumentNullException(nameof(businessLayerProxyFactory));
        }

        public int GetMaxElementCount()
        {
            // The using block disposes the proxy even when the service call throws, and the
            // exception still reaches the caller.
            using (IApiProxy<ILogMgmtBusinessLayerService> businessProxy = businessLayerProxyFactory.Create())
            {
                return businessProxy.Api.GetMaxElementCount();
            }
        }

        /// <summary>
        /// True only for LicensingMode.Basic; any other mode returns false.
        /// </summary>
        public bool IsBasicLicense()
        {
            // The licensing mode is fetched again on every call, so checking both IsBasicLicense
            // and IsFullLicense costs two service round trips.
            using (IApiProxy<ILogMgmtBusinessLayerService> businessProxy = businessLayerProxyFactory.Create())
            {
                return businessProxy.Api.GetLicensingMode() == LicensingMode.Basic;
            }
        }

        /// <summary>
        /// True only when the service reports LicensingMode.Full, so this and IsBasicLicense can
        /// both be false for other modes.
        /// </summary>
        public bool IsFullLicense()
        {
            using (IApiProxy<ILogMgmtBusinessLayerService> businessProxy = businessLayerProxyFactory.Create())
            {
                return businessProxy.Api.GetLicensingMode() == LicensingMode.Full;
            }
        }

        public int GetLicensedElementsCount()
        {
            using (IApiProxy<ILogMgmtBusinessLayerService> businessProxy = businessLayerProxyFactory.Create())
            {
                return businessProxy.Api.GetLicensedElementsCount();
            }
        }

        public bool IsFullLicensedNode(int nodeId)
        {
            using (IApiProxy<ILogMgmtBusinessLayerService> businessProxy = businessLayerProxyFactory.Create())
            {
                return businessProxy.Api.IsFullLicensedNode(nodeId);
            }
        }

        public bool IsLicensedNode(int nodeId)
        {
            using (IApiProxy<ILogMgmtBusinessLayerService> businessProxy = businessLayerProxyFactory.Create())
            {
                return businessProxy.Api.IsLicensedNode(nodeId);
            }
        }

        public IEnumerable<int> GetLicensedNodes()
        {
            using (IApiProxy<ILogMgmtBusinessLayerService> businessProxy = businessLayerProxyFactory.Create())
            {
                return businessProxy.Api.GetLicensedNodes();
            }
        }
    }
}
