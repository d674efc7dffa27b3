/*
 * Filters an install chain by building each item's installer conditions through the factory,
 * keeping only items whose conditions allow installing, and then keeping only supported resource
 * types. One special case inverts registry conditions for newer NTA MSI packages when the main
 * poller is a scalability engine that already has one exact NTA version installed. Each decision
 * is logged.
 */
using System;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Logging;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    public class InstallerConditionEvaluator : IInstallerConditionEvaluator
    {
        readonly IInstallerConditionFactory installerConditionFactory;
        readonly IMainPollerPackagesDetector mainPollerPackagesDetector;
        readonly Log log = new Log();

        public InstallerConditionEvaluator(IInstallerConditionFactory installerConditionFactory, IMainPollerPackagesDetector mainPollerPackagesDetector)
        {
            Require.NotNull(installerConditionFactory, "installerConditionFactory");
            Require.NotNull(mainPollerPackagesDetector, "mainPollerPackagesDetector");

            this.installerConditionFactory = installerConditionFactory;
            this.mainPollerPackagesDetector = mainPollerPackagesDetector;
        }

        /// <summary>
        /// The query is deferred: conditions are created and evaluated only when the result is
        /// enumerated, and again on each enumeration. Conditions run before the resource type
        /// check, so unsupported items still have their conditions evaluated and logged.
        /// </summary>
        public System.Collections.Generic.IEnumerable<InstallChainItem> Filter(System.Collections.Generic.IEnumerable<InstallChainItem> installChain)
        {
            return installChain
                .Select(CreateChainItemWithCondition)
                .Where(IsValid)
                .Where(IsResourceTypeValid)
                .Select(pair => pair.InstallChainItem);
        }

        /// <summary>
        /// Items of any resource type not in this list are dropped without a log entry.
        /// </summary>
        private bool IsResourceTypeValid(InstallChainItemWithInstallerCondition pair)
        {
            return pair.InstallChainItem.ResourceType == ResourceType.Msi ||
                pair.InstallChainItem.ResourceType == ResourceType.Script ||
                pair.InstallChainItem.ResourceType == ResourceType.Exe ||
                pair.InstallChainItem.ResourceType == ResourceType.Opkg ||
                pair.InstallChainItem.ResourceType == ResourceType.Msp ||
                pair.InstallChainItem.ResourceType == ResourceType.Product;
        }

        InstallChainItemWithInstallerCondition CreateChainItemWithCondition(InstallChainItem item)
        {
            return new InstallChainItemWithInstallerCondition()
            {
                InstallChainItem = item,
                InstallerConditions = this.CreateInstallerConditions(item)
            };
        }

        IInstallerCondition[] CreateInstallerConditions(InstallChainItem item)
        {
            // An item without conditions gets an empty array, and All over an empty array is true,
            // so the item is kept.
            if (item.InstallerConditions == null)
            {
                return new IInstallerCondition[0];
            }

            // The factory throws for a condition type it does not support, which stops enumeration
            // of the whole chain.
            return item.InstallerConditions.Select(model => installerConditionFactory.Create(model)).ToArrayIfNeeded();
        }

        bool IsValid(InstallChainItemWithInstallerCondition pair)
        {
            bool result;

            // ShouldInstallNta423 is queried only for items that IsNtaMsiInstaller accepts,
            // because && skips it otherwise.
            if (IsNtaMsiInstaller(pair) && this.ShouldInstallNta423())
            {
                // Registry conditions are inverted: the item is kept only if no registry condition
                // allows and every other condition allows. Example: a registry condition that
                // allows plus an OS condition that allows gives false; with no registry
                // conditions, the result is the same as the normal rule.
                result = !pair.InstallerConditions.Any(c => c is RegistryCheckInstallCondition && c.CanBeInstalled() == ConditionResult.Allow) &&
                    pair.InstallerConditions.Where(c => !(c is RegistryCheckInstallCondition)).All(condition => condition.CanBeInstalled() == ConditionResult.Allow);

                this.log.Warn($"{pair.InstallChainItem.InstallerName}. Inverting Nta condition because of main setup, can be installed: {result}");
            }
            else
            {
                // All stops at the first condition that is not Allow, so later conditions are not
                // evaluated, and an exception thrown by any condition propagates out of Filter.
                result = pair.InstallerConditions.All(condition => condition.CanBeInstalled() == ConditionResult.Allow);
            }

            this.log.Info($"{pair.InstallChainItem.InstallerName}. Can be installed based on conditions: {result}");
            return result;
        }

        private static bool IsNtaMsiInstaller(InstallChainItemWithInstallerCondition pair)
        {
            // The >= test uses Version ordering by major, minor, build and revision, so any NTA
            // MSI at or above this version takes the special path.
            var nta424Version = new Version(4, 2, 4125, 0);

            return
                pair.InstallChainItem.ProductId
                    .EqualsIgnoreCase("NTA") &&
                        pair.InstallChainItem.ResourceType == ResourceType.Msi &&
                        pair.InstallChainItem.InstallerVersion >= nta424Version;
        }

        private bool ShouldInstallNta423()
        {
            // Equals asks for an exact match of all four parts, so an installed NTA package of any
            // other version leaves the normal rule in place.
            var nta423Version = new Version(4, 2, 3, 4125);
            return this.mainPollerPackagesDetector.IsScalabilityEngine && this.mainPollerPackagesDetector.InstalledPackages.Any(
                x => x.Name.EqualsIgnoreCase("NTA") && x.Version.Equals(nta423Version));
        }

        /// <summary>
        /// Pairs an item with its conditions so that they are built once per item per enumeration
        /// and can be told apart by type in IsValid.
        /// </summary>
        class InstallChainItemWithInstallerCondition
        {
            public InstallChainItem InstallChainItem { get; set; }

            public IInstallerCondition[] InstallerConditions { get; set; }
        }
    }
}
