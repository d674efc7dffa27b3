/*
 * Answers every feature and element-count query from one shared license instead of per-product
 * licenses. A static lazy license is built once per process, or replaced when the internal
 * constructor passes one in. It is checked, falls back to an empty license if the check fails, and
 * may be wrapped in a cache. Each max-count query re-checks it under a static lock and copies its
 * device limit into the instance field. Element types are mapped through transforms first. Devices
 * then get the license limit, known types get fixed counts, and other device-like types share the
 * device limit by priority using live per-engine counts. GetModuleLicense hands out per-feature
 * wrappers over the one base license, cached in a static dictionary that is cleared whenever the
 * base license is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Common.Security;
using ValteMex.Licensing.Framework;

namespace ValteMex.Orion.Core.Common
{
    internal class UnifiedFeatureManager : FeatureManagerBase
    {
        public const string LicenseProductName = "UIM";
        public const int LicenseVersion = 1;

        /// <summary>
        /// Passed to the shared license as its element-count feature, so the license's
        /// MaxElementCount is the device limit.
        /// </summary>
        public static string DevicesCountFeatureName = "Core.FeatureManager.MaxElementCount." + WellKnownElementTypes.UIM.Devices;

        private static readonly Log _log = new Log();

        private static readonly object _syncRoot = new object();

        /// <summary>
        /// Shared by all instances and keyed by element-count feature. It is cleared whenever the
        /// shared license is replaced, so no cached wrapper keeps pointing at an earlier base
        /// license.
        /// </summary>
        private static readonly Dictionary<string, IModuleLicense> _moduleLicensesPerFeature = new Dictionary<string, IModuleLicense>();

        private static Lazy<IModuleLicense> _uimLicense;
        /// <summary>
        /// Per instance and 0 until RefreshLicense runs. GetMaxElementCount refreshes it before
        /// GetDynamicElementCount reads it.
        /// </summary>
        private int _maxElementCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnifiedFeatureManager"/> class.
        /// </summary>
        public UnifiedFeatureManager()
        {
            _log.DebugFormat("UnifiedFeatureManager was created with {0} cache refresh interval.", CacheInterval);
            // A null argument keeps any shared license that already exists, so extra default
            // instances do not rebuild it.
            InitializeLicense(forcedNewLicense: null);
        }

        internal UnifiedFeatureManager(IModuleLicense uimLicense,
            Func<SwisConnectionProxy> swisProvider,
            TimeSpan defaultCacheInterval,
            Func<DateTime> dateTimeProvider,
            Func<IValidationKey> validationKeyProvider) : base(swisProvider, defaultCacheInterval, dateTimeProvider, validationKeyProvider)
        {
            _log.DebugFormat("UnifiedFeatureManager was created with {0} cache refresh interval.", CacheInterval);
            InitializeLicense(forcedNewLicense: uimLicense);
        }

        protected override Log Log
        {
            get { return _log; }
        }

        private void InitializeLicense(IModuleLicense forcedNewLicense)
        {
            lock (_syncRoot)
            {
                // Only a supplied license replaces one that already exists; a null request is a
                // no-op after the first initialization.
                if (_uimLicense != null && forcedNewLicense == null)
                {
                    return;
                }

                // The license is built on first access to Value, not here, and the supplied
                // license is captured by the lambda.
                _uimLicense = new Lazy<IModuleLicense>(() => forcedNewLicense ?? GetUnifiedLicense());

                _moduleLicensesPerFeature.Clear();
            }
        }

        private void RefreshLicense()
        {
            lock (_syncRoot)
            {
                // The check and the read of the limit happen under the same lock, so another
                // thread cannot swap the license between them.
                _uimLicense.Value.CheckLicense();
                _maxElementCount = _uimLicense.Value.MaxElementCount;
            }
        }

        private IModuleLicense GetUnifiedLicense()
        {
            IModuleLicense license = new ModuleLicense(
                LicenseProductName,
                ValteMex.BuildInfo.Version,
                null,
                LicenseVersion,
                ValteMex.BuildInfo.BuildTime,
                DevicesCountFeatureName);

            // Any exception during the check swaps in VoidModuleLicense, which reports zero
            // elements and an invalid evaluation license.
            try
            {
                license.CheckLicense();
            }
            catch (Exception)
            {
                license = new VoidModuleLicense();
            }

            // Caching wraps whichever license survived, including the void fallback.
            if (IsCacheEnabled)
            {
                license = new CachedModuleLicense(license, CacheInterval);
            }

            return license;
        }

        #region IFeatureManager members

        public override IEnumerable<string> EnabledFeatures
        {
            get
            {
                return PredefinedValues.EnabledFeatures;
            }
        }

        public override bool IsFederationEnabled
        {
            get
            {
                return false;
            }
        }

        public override IEnumerable<string> ValidElementTypes
        {
            get
            {
                return PredefinedValues.KnownMaxElementCounts.Keys
                    .Concat(PredefinedValues.ElementTypeTransforms.Keys)
                    .Concat(PredefinedValues.DeviceLikeElementsOrderedByPriorityFromHighToLow)
                    .Concat(new[] { WellKnownElementTypes.UIM.Devices });
            }
        }

        public override bool IsFeatureEnabled(string featureName)
        {
            if (string.IsNullOrWhiteSpace(featureName))
            {
                throw new ArgumentException("Feature name can't be null or empty", "featureName");
            }

            return PredefinedValues.EnabledFeatures.Contains(featureName);
        }

        public override int GetMaxElementCount(string elementType)
        {
            // Blank types return 0 without touching the license.
            if (string.IsNullOrWhiteSpace(elementType))
            {
                return 0;
            }

            RefreshLicense();

            // For example, the NCM node type becomes the plain node type and is then handled as a
            // device-like type.
            elementType = TransformElementType(elementType);

            if (elementType.Equals(WellKnownElementTypes.UIM.Devices, StringComparison.OrdinalIgnoreCase))
            {
                return _maxElementCount;
            }

            int knownElementMaxCount;
            if (PredefinedValues.KnownMaxElementCounts.TryGetValue(elementType, out knownElementMaxCount))
            {
                return knownElementMaxCount;
            }

            return GetDynamicElementCount(elementType);
        }

        /// <summary>
        /// Example with the priority order nodes then disks and a device limit of 100. Nodes use 70
        /// and disks use 20: a disk request gets 100 - 90 + 20 = 30, and a node request gets 10 +
        /// 70 = 80. Nodes use 80 and disks use 40: a disk request gets min(100 - 80, 40) = 20.
        /// Nodes use 120: a disk request gets 0. A type outside the list has all usage counted as
        /// higher priority and gets only the free headroom.
        /// </summary>
        private int GetDynamicElementCount(string elementType)
        {
            // Requested elementType is not known ... probably device like element, we need know free device usages from deviceLikeElementsByPriorityFromHighToLow list
            // devices are consumed by items in order from the IList<string> enumerator in the first for loop

            int usedElementesForPrevailingElementType = 0;
            int countOfRequestedElementTypeElements = 0;
            int totalUsedElemenetsOfDeviceLikeTypes = 0;

            bool isStillBeforeFields = true;

            foreach (var prevailingElementType in PredefinedValues.DeviceLikeElementsOrderedByPriorityFromHighToLow)
            {
                // Per-engine counts are fetched again for every device-like type on every call.
                int usedElements = GetCountOfElementsPerEngine(prevailingElementType).Sum(p => p.Count);
                totalUsedElemenetsOfDeviceLikeTypes += usedElements;

                if (prevailingElementType.Equals(elementType, StringComparison.OrdinalIgnoreCase))
                {
                    countOfRequestedElementTypeElements = usedElements;

                    isStillBeforeFields = false;
                    continue;
                }

                if (isStillBeforeFields)
                {
                    usedElementesForPrevailingElementType += usedElements;
                }
            }

            // Higher-priority types already use up the whole limit.
            if (usedElementesForPrevailingElementType >= _maxElementCount)
            {
                return 0;
            }

            int totalRemainingCount = _maxElementCount - totalUsedElemenetsOfDeviceLikeTypes;

            // The pool is overcommitted, so the requested type keeps what higher-priority types
            // left, capped at its current usage.
            if (totalRemainingCount <= 0)
            {
                return Math.Min(_maxElementCount - usedElementesForPrevailingElementType, countOfRequestedElementTypeElements);
            }

            // Under the limit, the requested type may keep its current usage plus all free
            // headroom.
            return totalRemainingCount + countOfRequestedElementTypeElements;
        }

        private string TransformElementType(string elementType)
        {
            string transformedElementType;
            if (PredefinedValues.ElementTypeTransforms.TryGetValue(elementType, out transformedElementType))
            {
                return transformedElementType;
            }
            return elementType;
        }

        /// <summary>
        /// Totals usage across all device-like types and engines without consulting the license.
        /// </summary>
        public override int GetUsedElementsCount()
        {
            //we are using count of overall device-like elements
            int usedElementsCount = 0;

            foreach (string deviceType in PredefinedValues.DeviceLikeElementsOrderedByPriorityFromHighToLow)
            {
                usedElementsCount += GetCountOfElementsPerEngine(deviceType)
                    .Sum(elementesPerEngine => elementesPerEngine.Count);
            }

            return usedElementsCount;
        }

        /// <summary>
        /// Only elementCountFeature selects the wrapper. The product name and license version
        /// appear only in the log, and the remaining arguments are not read.
        /// </summary>
        public override IModuleLicense GetModuleLicense(string productName, Version appVersion, string versionSpec, int licenseVersion, DateTime buildDate, string elementCountFeature)
        {
            // Null, empty and whitespace features share one cache entry.
            string cacheKey = string.IsNullOrWhiteSpace(elementCountFeature) ? "EmptyFeature" : elementCountFeature;

            lock (_syncRoot)
            {
                IModuleLicense license;
                if (!_moduleLicensesPerFeature.TryGetValue(cacheKey, out license))
                {
                    _log.InfoFormat("Loading {0}:{1} license instead of {2}:{3}", LicenseProductName, LicenseVersion, productName, licenseVersion);
                    // A badly formatted feature makes this constructor throw, so nothing is cached
                    // for that key.
                    license = new FeatureManagerBasedModuleLicense(this, elementCountFeature, _uimLicense.Value);
                    _moduleLicensesPerFeature[cacheKey] = license;
                }

                // The refresh runs on cache hits too, so the device limit is current when the
                // caller uses the wrapper.
                RefreshLicense(); //take refreshed license

                return license;
            }
        }
        #endregion

        #region Obsolete
        [Obsolete("Please don't use this property for detecting NPM. Use ModuleManager, PackageManager or EntityManager for detecting specific feature.")]
        public override bool AllowInterfaces
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region nested definitions
        /// <summary>
        /// Fallback license used when the check fails. It reports an evaluation license that is
        /// invalid, with zero days and zero elements. CheckLicense does nothing, and the events are
        /// never raised.
        /// </summary>
        private class VoidModuleLicense : IModuleLicense
        {
            #region Properties
            public event EventHandler<TrialLicenseReminderEventArgs> TrialLicenseReminder;
            public event EventHandler<EventArgs> LicenseExpired;
            public event EventHandler<EventArgs> LicenseReset;

            public LicenseType LicenseType
            {
                get
                {
                    return LicenseType.Evaluation;
                }
            }

            public bool IsEvaluation
            {
                get
                {
                    return true;
                }
            }

            public int DaysRemaining
            {
                get
                {
                    return 0;
                }
            }

            public int MaxElementCount
            {
                get
                {
                    return 0;
                }
            }

            public string MaxElementCountDisplay
            {
                get { return "0"; }
            }

            public int MinimumHoursBetweenTrialLicenseReminders { get; set; }

            public bool IsEvalStillValid
            {
                get
                {
                    return false;
                }
            }

            public bool IsLicenseValid
            {
                get
                {
                    return false;
                }
            }

            public DateTime MaintenanceExpiration
            {
                get
                {
                    return DateTime.MinValue;
                }
            }
            #endregion

            public void CheckLicense()
            {

            }
        }

        public static class PredefinedValues
        {
            public static readonly IDictionary<string, string> EntityTypeForElement = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { WellKnownElementTypes.Nodes, "Orion.Nodes" },
                { WellKnownElementTypes.STM.Disks, "Orion.SRM.PhysicalDisks" },
                { WellKnownElementTypes.Interfaces, "Orion.NPM.Interfaces" },
                { WellKnownElementTypes.Volumes, "Orion.Volumes" },
                { WellKnownElementTypes.VIM.VirtualMachines, "Orion.VIM.VirtualMachines" }
            };

            /// <summary>
            /// The list order sets the priority GetDynamicElementCount uses, with earlier entries
            /// drawing on the device limit first. GetUsedElementsCount also sums over these types.
            /// </summary>
            public static readonly IEnumerable<string> DeviceLikeElementsOrderedByPriorityFromHighToLow =
                new List<string>
                {
                    WellKnownElementTypes.Nodes,
                    WellKnownElementTypes.STM.Disks
                };

            /// <summary>
            /// Int32.MaxValue is the unlimited marker that FeatureManagerBasedModuleLicense
            /// displays as unlimited. Lookups ignore case.
            /// </summary>
            public static readonly IDictionary<string, int> KnownMaxElementCounts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
                {
                    { WellKnownElementTypes.DPI.AllTrafficProbe, Int32.MaxValue },
                    { WellKnownElementTypes.APM.Components, Int32.MaxValue },
                    { "BackupServers", Int32.MaxValue },
                    { WellKnownElementTypes.VIM.HostSockets, Int32.MaxValue },
                    { WellKnownElementTypes.Interfaces, Int32.MaxValue },
                    { WellKnownElementTypes.VIM.VirtualMachines, Int32.MaxValue },
                    { WellKnownElementTypes.IPAM.IPAddresses, Int32.MaxValue },
                    { WellKnownElementTypes.DPI.LocalTrafficProbe, Int32.MaxValue },
                    { WellKnownElementTypes.VIM.PoweredOnVM, Int32.MaxValue },
                    { WellKnownElementTypes.SEUM.MaxTransactions, Int32.MaxValue },
                    { "StmAgents", Int32.MaxValue },
                    { WellKnownElementTypes.UDT.Ports, Int32.MaxValue },
                    { "UniversalNodes", Int32.MaxValue },
                    { WellKnownElementTypes.VNQM.IPPhones, Int32.MaxValue },
                    { WellKnownElementTypes.VNQM.IPSLASites, Int32.MaxValue },
                    { WellKnownElementTypes.NTA.Interfaces, Int32.MaxValue },
                    { WellKnownElementTypes.Volumes, Int32.MaxValue },
                    { "WorkstationNodes", Int32.MaxValue }
                };

            /// <summary>
            /// IsFeatureEnabled calls this set's own Contains, so its case-insensitive comparer
            /// applies.
            /// </summary>
            public static readonly HashSet<string> EnabledFeatures = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                {
                    WellKnownFeatures.PollingEngine,
                    WellKnownFeatures.STMFC,
                    WellKnownFeatures.Syslog,
                    WellKnownFeatures.Traps,
                    WellKnownFeatures.UDTAlerting,
                    WellKnownFeatures.UDTHistoricalData,
                    WellKnownFeatures.Vim,
                    WellKnownFeatures.VMMaster,
                    WellKnownFeatures.Website
                };

            /// <summary>
            /// Applied before any other lookup in GetMaxElementCount, with keys matched without
            /// regard to case.
            /// </summary>
            public static readonly IDictionary<string, string> ElementTypeTransforms =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
                    { WellKnownElementTypes.NCM.Nodes, WellKnownElementTypes.Nodes }
                };
        }
        #endregion
    }
}
