/*
 * Builds an Active Diagnostics contract whose kind depends on the installation session's workflow
 * type. The public Create picks a module list and the ContractFactory method to call, and captures
 * that choice in a delegate. The private Create then makes one ContractFactory, runs the delegate,
 * checks that a contract came back, logs its version and returns it wrapped. Express and advanced
 * installs use the install modules. An upgrade uses the update modules when there are any, and
 * otherwise the install modules, still through the update path.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    internal class ActiveDiagnosticsContractFactory : IActiveDiagnosticsContractFactory
    {
        private readonly IInstallationSession installationSession;

        public ActiveDiagnosticsContractFactory(IInstallationSession installationSession)
        {
            Require.NotNull(installationSession);
            this.installationSession = installationSession;
        }

        /// <summary>
        /// Only the three workflow values in the switch are accepted. Any other value throws
        /// ArgumentOutOfRangeException before a ContractFactory is created or the logger is used.
        /// </summary>
        public IActiveDiagnosticsContract Create(string enginePath, KeyValuePair<string, Version>[] updateModules, KeyValuePair<string, Version>[] installModules, IDiagnosticLog diagnosticsLogger)
        {
            Func<ContractFactory, ActiveDiagnosticsContract> func;
            switch (installationSession.InstallationWorkflowType)
            {
                case InstallationWorkflow.ExpressInstall:
                case InstallationWorkflow.AdvancedInstall:
                    diagnosticsLogger.Debug("Creating ActiveDiags contract for Fresh Installation.");
                    // The string.Join overload here takes an IEnumerable of pairs, so each entry
                    // prints as "[name, version]", for example "[Core, 1.2.0], [Agent, 3.1.0]". A
                    // null array throws ArgumentNullException here, before any contract is built.
                    diagnosticsLogger.Debug("ActiveDiagnostics input: " + string.Join(", ", installModules));
                    // The lambda only captures enginePath, the modules and the logger. Nothing is
                    // created until the private Create invokes it with a fresh ContractFactory.
                    func = (ContractFactory factory) => CreateForInstall(factory, enginePath, installModules, diagnosticsLogger);
                    break;
                case InstallationWorkflow.Upgrade:
                    // Both a null and an empty update list fall through to the else branch.
                    if (AreModulesToUpdate(updateModules))
                    {
                        diagnosticsLogger.Debug("Creating ActiveDiags contract for Upgrade scenario.");
                        diagnosticsLogger.Debug("ActiveDiagnostics input: " + string.Join(", ", updateModules));
                        func = (ContractFactory factory) => CreateForUpdate(factory, enginePath, updateModules, diagnosticsLogger);
                    }
                    else
                    {
                        diagnosticsLogger.Debug("Creating ActiveDiags contract for scenario when only new products will be installed.");
                        diagnosticsLogger.Debug("ActiveDiagnostics input: " + string.Join(", ", installModules));
                        // Even when nothing is to be updated, an upgrade session goes through
                        // CreateForUpdate with the install modules. The install path is used only
                        // by the two fresh-install workflows.
                        func = (ContractFactory factory) => CreateForUpdate(factory, enginePath, installModules, diagnosticsLogger);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"{installationSession.InstallationWorkflowType} workflow type not handled by ActiveDiagsContractFactory.");
            }
            return Create(enginePath, func, diagnosticsLogger);
        }

        /// <summary>
        /// Takes IReadOnlyCollection so the array passes without conversion. Null and a zero count
        /// both return false.
        /// </summary>
        private bool AreModulesToUpdate(IReadOnlyCollection<KeyValuePair<string, Version>> updateModules)
        {
            return updateModules != null && updateModules.Count > 0;
        }

        private IActiveDiagnosticsContract Create(string enginePath, Func<ContractFactory, ActiveDiagnosticsContract> contractFactoryFunc, IDiagnosticLog diagnosticsLogger)
        {
            // Each call creates its own ContractFactory and hands it to the delegate, so nothing
            // is shared between calls.
            ContractFactory arg = new ContractFactory();
            ActiveDiagnosticsContract contract = contractFactoryFunc(arg);
            // A null contract stops here with an InvalidOperationException naming the engine path.
            // The version log and the wrapper therefore never receive null.
            Require.Constraint<InvalidOperationException>(() => contract != null, "Could not create AD contract. Make sure Active Diagnostics is available in " + enginePath);
            diagnosticsLogger.Debug($"Created active diagnostics contract with version: {contract.ProductVersion}");
            // Callers get the wrapper built around the contract, not the contract itself.
            return ActiveDiagnosticsContractWrapper.Create(contract);
        }

        /// <summary>
        /// This adapter and CreateForUpdate give both lambdas the same shape around the matching
        /// ContractFactory method.
        /// </summary>
        private ActiveDiagnosticsContract CreateForInstall(ContractFactory contractFactory, string enginePath, KeyValuePair<string, Version>[] modules, IDiagnosticLog diagnosticsLogger)
        {
            return contractFactory.CreateForInstall(enginePath, modules, diagnosticsLogger);
        }

        private ActiveDiagnosticsContract CreateForUpdate(ContractFactory contractFactory, string enginePath, KeyValuePair<string, Version>[] modules, IDiagnosticLog diagnosticsLogger)
        {
            return contractFactory.CreateForUpdate(enginePath, modules, diagnosticsLogger);
        }
    }
}
