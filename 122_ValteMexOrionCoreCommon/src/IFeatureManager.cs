/*
 * Contract for feature queries: enabled feature names, valid element types, whether federation is
 * on, per-type element limits, free node subtypes, and module licenses for a product. The two
 * GetModuleLicense overloads differ only by the trailing elementCountFeature argument.
 * AllowInterfaces is marked obsolete, so any caller gets a compiler warning.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
    public interface IFeatureManager
    {
        IEnumerable<String> EnabledFeatures { get; }

        IEnumerable<String> ValidElementTypes { get; }

        bool IsFederationEnabled { get; }

        IModuleLicense GetModuleLicense
        (
            string productName,
            Version appVersion,
            string versionSpec,
            int licenseVersion,
            DateTime buildDate,
            string elementCountFeature
        );

        IModuleLicense GetModuleLicense
        (
            string productName,
            Version appVersion,
            string versionSpec,
            int licenseVersion,
            DateTime buildDate
        );

        bool IsFeatureEnabled(string featureName);

        int GetMaxElementCount(string elementType);

        [Obsolete("Please don't use this property for detecting NPM. Use ModuleManager, PackageManager or EntityManager for detecting specific feature.")]
        bool AllowInterfaces { get; }

        List<NodeSubType> GetFreeNodesObjectSubTypes();
    }
}
