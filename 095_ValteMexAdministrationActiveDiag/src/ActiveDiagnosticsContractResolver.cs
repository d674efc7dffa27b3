/*
 * Builds a diagnostics contract from an install chain. Chain items are split into an upgrade list
 * and an install list of (mapped id, version) pairs, with duplicates by product id and version
 * removed. The install list gains a "Core" entry when it has none and the configuration provider
 * can supply a core version. The contract factory is then called with the application base
 * directory as the engine path. If that call throws, a warning is logged and the factory is called
 * once more with the file provider's embedded-installer path; a failure on that second attempt
 * propagates to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Contract;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    public class ActiveDiagnosticsContractResolver
    {
        internal static readonly string ActiveDiagnosticsUpgradeCode = "AF0FAFB4-42DE-4E58-B256-DD75CA14B870";
        private readonly ILogger logger;
        private readonly IDiagnosticLog diagnosticsLogger;
        private readonly IActiveDiagnosticsFileProvider activeDiagnosticsFileProvider;
        private readonly ModuleNameMapper moduleNameMapper;
        private readonly IActiveDiagnosticsContractFactory contractFactory;
        private readonly IOrionConfigurationProvider orionConfigurationProvider;

        /// <summary>
        /// Every dependency is null-checked before any field is set. The logger is built from the
        /// runtime type, so a subclass gets a logger for its own type.
        /// </summary>
        public ActiveDiagnosticsContractResolver(ModuleNameMapper moduleNameMapper, IActiveDiagnosticsContractFactory contractFactory, IDiagnosticLog diagnosticsLogger, IActiveDiagnosticsFileProvider activeDiagnosticsFileProvider, IOrionConfigurationProvider orionConfigurationProvider, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(moduleNameMapper, "moduleNameMapper");
            Require.NotNull(diagnosticsLogger, "diagnosticsLogger");
            Require.NotNull(contractFactory, "contractFactory");
            Require.NotNull(activeDiagnosticsFileProvider, "activeDiagnosticsFileProvider");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(orionConfigurationProvider, "orionConfigurationProvider");
            logger = loggerFactory(GetType());
            this.diagnosticsLogger = diagnosticsLogger;
            this.activeDiagnosticsFileProvider = activeDiagnosticsFileProvider;
            this.moduleNameMapper = moduleNameMapper;
            this.contractFactory = contractFactory;
            this.orionConfigurationProvider = orionConfigurationProvider;
        }

        public virtual IActiveDiagnosticsContract CreateContract(InstallChainModel installChainModel)
        {
            Require.NotNull(installChainModel, "installChainModel");

            // Both input lists are built before the try block. An exception from mapping or from
            // parsing the core version therefore reaches the caller with no fallback attempt.
            var inputForUpgrade = GetActiveDiagsInput(installChainModel, true);
            // "Core" is added only to the install list; the upgrade list is passed on exactly as
            // it was filtered.
            var inputForInstall = AddCoreIfNotExists(GetActiveDiagsInput(installChainModel, false));

            try
            {
                var installerPath = AppDomain.CurrentDomain.BaseDirectory;
                return GetContract(installerPath, inputForUpgrade, inputForInstall);
            }
            catch(Exception ex)
            {
                logger.Warn("Error when executing downloaded ActiveDiags. Falling back on embedded (local) ActiveDiags", ex);
                // The fallback path is computed inside the catch, so any exception from extraction
                // here propagates out of CreateContract.
                var localInstallerPath = activeDiagnosticsFileProvider.GetActiveEmbeddedDiagsInstallerPath();
                return GetContract(localInstallerPath, inputForUpgrade, inputForInstall);
            }
                  
        }

        /// <summary>
        /// Duplicates are judged on the raw product id and version before mapping, and Distinct
        /// keeps the first occurrence in chain order. Example: the items (A, 1.0, upgrade), (A,
        /// 1.0, upgrade) and (B, 2.0, install) give [(id of A, 1.0)] for upgrades and [(id of B,
        /// 2.0)] for installs. Two different product ids that map to the same diagnostics id stay
        /// as two pairs, and an empty chain gives an empty array.
        /// </summary>
        internal KeyValuePair<string, Version>[] GetActiveDiagsInput(InstallChainModel installChain, bool isForUpgrade)
        {

            return installChain.InstallChain
                .Where(item => item.IsForUpgrade == isForUpgrade)
                .Distinct(new IdVersionInstallChainItemEqualityComparer())
                .Select(CreateInput)
                .ToArray();
        }

        private IActiveDiagnosticsContract GetContract(string diagnosticsEnginePath, KeyValuePair<string, Version>[] inputForUpgrade, KeyValuePair<string, Version>[] inputForInstall)
        {
            // Only the upgrade list is written to the debug log; the install list is passed on
            // without being logged.
            diagnosticsLogger.Debug($"ActiveDiagnostics input: {string.Join(", ", inputForUpgrade)}");

            return contractFactory.Create(diagnosticsEnginePath, inputForUpgrade, inputForInstall, diagnosticsLogger);
        }

        private KeyValuePair<string, Version> CreateInput(InstallChainItem installChainItem)
        {
            return new KeyValuePair<string, Version>(moduleNameMapper.GetActiveDiagsId(installChainItem.ProductId), installChainItem.ProductVersion);
        }
        
        /// <summary>
        /// Treats two chain items as equal when they have the same runtime type, the same product
        /// id (ordinal string comparison) and equal versions; the same reference counts as equal,
        /// and null is unequal to any non-null item.
        /// </summary>
        private class IdVersionInstallChainItemEqualityComparer : IEqualityComparer<InstallChainItem>
        {
            public bool Equals(InstallChainItem x, InstallChainItem y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                if (x.GetType() != y.GetType()) return false;
                return string.Equals(x.ProductId, y.ProductId) && x.ProductVersion.Equals(y.ProductVersion);
            }

            public int GetHashCode(InstallChainItem obj)
            {
                unchecked
                {
                    // The id hash is multiplied by 397 and XORed with the version hash, so items
                    // that Equals treats as equal always hash alike. Unchecked lets the
                    // multiplication wrap on overflow instead of throwing. A null ProductId or
                    // ProductVersion throws NullReferenceException here.
                    return (obj.ProductId.GetHashCode() * 397) ^ obj.ProductVersion.GetHashCode();
                }
            }
        }

        /// <summary>
        /// Returns the input unchanged when any key already matches "Core" through
        /// EqualsIgnoreCase, or when the configuration provider reports no core version. Otherwise
        /// it appends ("Core", parsed version); for example, "3.2.1" becomes Version 3.2.1. A
        /// malformed version string makes Version.Parse throw.
        /// </summary>
        private KeyValuePair<string, Version>[] AddCoreIfNotExists(KeyValuePair<string, Version>[] installModules)
        {
            if (installModules.Any(module => module.Key.EqualsIgnoreCase("Core")))
            {
                return installModules;
            }

            string localFullVersion;
            if (!orionConfigurationProvider.TryGetCoreFullVersion(out localFullVersion))
            {
                return installModules;
            }

            return installModules.Concat(new[] { new KeyValuePair<string, Version>("Core", Version.Parse(localFullVersion)) }).ToArrayIfNeeded();
        }
    }
}
