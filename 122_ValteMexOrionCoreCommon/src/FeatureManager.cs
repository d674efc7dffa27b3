using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Licensing;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Manager for feature detection and identification
	/// </summary>
	public class FeatureManager : IFeatureManager
	{
		/// <summary>
		/// Shared by all instances and by the static ClearCache.
		/// </summary>
		private static readonly Log _log = new Log();

        private static bool? _isHostedInAspnet;

        private readonly IFeatureManager _internalManager;

        /// <summary>
        /// Parameterless constuctor
        /// </summary>
        public FeatureManager()
        {
            // Standalone installs read licenses locally only outside ASP.NET; a web-hosted process
            // or any other package type always goes through the remote manager. The choice is made
            // once per instance and never revisited.
            if (RegistrySettings.OrionPackageType() == PackageType.Full && !IsHostedInAspnet)
            {
                _log.DebugFormat("Creating local feature manager");
                _internalManager = new LocalFeatureManager();
            }
            else
            {
                _log.DebugFormat("Creating remote feature manager");
                _internalManager = new RemoteFeatureManager();
            }
        }

        /// <summary>
        /// Gets an IEnumerable (typically List) of features that have been licensed 
        /// (and are therefore enabled)
        /// </summary>
        public IEnumerable<string> EnabledFeatures
        {
            get
            {
                return _internalManager.EnabledFeatures;
            }
        }

        /// <summary>
        /// Gets an IEnumerable (typically List) of valid element types.  Element types are the strings
        /// returned from OrionCommonManager.GetOrionElementCount methods.
        /// </summary>
        public IEnumerable<string> ValidElementTypes
        {
            get
            {
				return _internalManager.ValidElementTypes;
            }
        }

        /// <summary>
        /// Returns true or false to indicate if the given feature as been identified in the licenses.
        /// Remember that false could mean either the feature has been licensed but not enabled, or
        /// the feature has not been licensed at all.
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns></returns>
        public bool IsFeatureEnabled(string featureName)
        {
            return _internalManager.IsFeatureEnabled(featureName);
        }

        /// <summary>
        /// Returns the maximum number of elements of a given type allowed on this system.
        /// The number of elements of a given type on a system are typically obtained by
        /// using one of the OrionCommonManager.GetOrionElementCount methods.
        /// </summary>
        /// <param name="elementType"></param>
        /// <returns></returns>
        public int GetMaxElementCount(string elementType)
        {
            return _internalManager.GetMaxElementCount(elementType);
        }

        /// <summary>
        /// Returns true if any portion of Network Performance Monitor has been enabled
        /// </summary>
        [Obsolete("Please don't use this property for detecting NPM. Use ModuleManager, PackageManager or EntityManager for detecting specific feature.")]
        public bool AllowInterfaces
        {
            get
            {
                return _internalManager.AllowInterfaces;
            }
        }

        /// <summary>
        /// Determines if the code is executing in ASP.NET or not
        /// </summary>
        private bool IsHostedInAspnet
        {
            get
            {
                if (!_isHostedInAspnet.HasValue)
                {
                    // The ".appDomain" slot is set on app domains created by the ASP.NET host, so
                    // a non-null value marks web hosting. The result is cached in a static field
                    // for the life of the app domain; unsynchronized first reads may compute it
                    // twice, but every call returns the same answer.
                    _isHostedInAspnet = AppDomain.CurrentDomain.GetData(".appDomain") != null;
                }
                return _isHostedInAspnet.Value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Federation Processing feature has been enabled.
        /// Remember that false could mean either the feature has been licensed but not enabled, or
        /// the feature has not been licensed at all.
        /// </summary>
        public bool IsFederationEnabled
        {
            get
            {
                return _internalManager.IsFederationEnabled;
            }
        }

        /// <inheritdoc cref="IFeatureManager.GetModuleLicense(string, Version, string, int, DateTime)" />
        public IModuleLicense GetModuleLicense(string productName, Version appVersion, string versionSpec, int licenseVersion, DateTime buildDate)
        {
            // Only the product name is checked here; appVersion, versionSpec and the other
            // arguments pass through unchecked to the chosen manager.
            if (string.IsNullOrWhiteSpace(productName))
                throw new ArgumentException("Product name can't be null or empty", nameof(productName));

            return _internalManager.GetModuleLicense(productName, appVersion, versionSpec, licenseVersion, buildDate);
        }

        public IModuleLicense GetModuleLicense(string productName, Version appVersion, string versionSpec, int licenseVersion, DateTime buildDate, string elementCountFeature)
        {
            if (string.IsNullOrWhiteSpace(productName))
                throw new ArgumentException("Product name can't be null or empty", nameof(productName));

            // A null element count feature is rejected on this overload, so callers wanting no
            // element count feature must use the five-argument overload. FeatureManagerBase
            // forwards that overload with null, so implementations must accept null there.
            if (string.IsNullOrWhiteSpace(elementCountFeature))
                throw new ArgumentException("Element count feature can't be null or empty", nameof(elementCountFeature));

            return _internalManager.GetModuleLicense(productName, appVersion, versionSpec, licenseVersion, buildDate, elementCountFeature);
        }

        /// <summary>
        /// Destroys the cache so that fresh data can be loaded on subsequent method calls.
        /// </summary>
        public static void ClearCache()
        {
            // Both caches are cleared whichever manager this process uses, because the choice
            // lives in each instance and a static method has none to consult.
            LocalFeatureManager.ClearCache();
            RemoteFeatureManager.ClearCache();
            _log.Debug("FeatureManager: Cache cleared.");
        }

        /// <summary>
        /// Returns list of node types/sub types which are free and don't require license.
        /// If no free nodes are enabled/allowed, returns empty list (no exception should be thrown).
        /// </summary>
        public List<NodeSubType> GetFreeNodesObjectSubTypes()
        {
            return _internalManager.GetFreeNodesObjectSubTypes();
        }
    }

    /// <summary>
    /// Abstract base class for feature managers.
    /// </summary>
    public abstract class FeatureManagerBase : IFeatureManager
    {
        /// <inheritdoc cref="IFeatureManager.EnabledFeatures" />
        public abstract IEnumerable<string> EnabledFeatures { get; }

        /// <inheritdoc cref="IFeatureManager.ValidElementTypes" />
        public abstract IEnumerable<string> ValidElementTypes { get; }

        /// <inheritdoc cref="IFeatureManager.IsFeatureEnabled(string)" />
        public abstract bool IsFeatureEnabled(string featureName);

        /// <inheritdoc cref="IFeatureManager.GetMaxElementCount(string)" />
        public abstract int GetMaxElementCount(string elementType);

        /// <summary>
        /// See AllowInterfaces in IFeatureManager
        /// </summary>
        [Obsolete("Please don't use this property for detecting NPM. Use ModuleManager, PackageManager or EntityManager for detecting specific feature.")]
        public virtual bool AllowInterfaces
        {
            // Subclasses that do not override this throw on access, so reading it through the
            // wrapper can fail depending on the selected manager.
            get { throw new NotImplementedException(); }
        }

        protected FeatureManagerBase()
        {
        }

        /// <inheritdoc cref="IFeatureManager.IsFederationEnabled" />
        public abstract bool IsFederationEnabled { get; }

        /// <inheritdoc cref="IFeatureManager.GetModuleLicense(string, Version, string, int, DateTime)" />
        public IModuleLicense GetModuleLicense(string productName, Version appVersion, string versionSpec, int licenseVersion, DateTime buildDate)
        {
            // Passing null means no element count feature; the abstract overload must handle that
            // case.
            return GetModuleLicense(productName, appVersion, versionSpec, licenseVersion, buildDate, null);
        }

        /// <inheritdoc cref="IFeatureManager.GetModuleLicense(string, Version, string, int, DateTime, string)" />
        public abstract IModuleLicense GetModuleLicense(string productName, Version appVersion, string versionSpec, int licenseVersion, DateTime buildDate, string elementCountFeature);

        /// <summary>
        /// Determines if the current system is an EOC
        /// </summary>
        protected static bool IsEOCEnabled()
        {
            try
            {
                // "ActualState" takes priority: when present, its value alone decides and
                // "StandAloneMode" is not read. Both reads use the 32-bit registry view.
                var regValue = ValteMex.Common.Utility.RegistryHelperEx.GetValue("HKLM\\Software\\ValteMex\\Orion\\EOC", "ActualState", null, ValteMex.Common.Utility.RegistryHelperEx.Options.Key32);

                if (regValue != null)
                {
                    return Convert.ToBoolean(regValue);
                }

                // Without "ActualState", a missing "StandAloneMode" defaults to 0, which converts
                // to false. Convert.ToBoolean throws on a value it cannot parse, for example a
                // string other than "True" or "False", and the catch below turns that into false
                // too.
                return Convert.ToBoolean(ValteMex.Common.Utility.RegistryHelperEx.GetValue("HKLM\\Software\\ValteMex\\Orion\\EOC", "StandAloneMode", 0, ValteMex.Common.Utility.RegistryHelperEx.Options.Key32));

            }
            catch
            {
                // No associated registry key, is not an EOC.
                return false;
            }
        }

        /// <summary>
        /// The list is built fresh on each call, so callers may modify it. It is empty rather than
        /// null when the free ICMP node feature is off, and ICMP is the only sub type this base
        /// version can return.
        /// </summary>
        public virtual List<NodeSubType> GetFreeNodesObjectSubTypes()
        {
            var result = new List<NodeSubType>();
            if (IsFeatureEnabled(WellKnownFeatures.CoreFeatureManagerFeaturesFreeICMPNode))
            {
                result.Add(NodeSubType.ICMP);
            }
            return result;
        }

    }
}
