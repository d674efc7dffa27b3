/*
 * Registers in a Castle Windsor container the components of a standard silent installation: the
 * auto-update, diagnostics and installation reporters, the runner exception factory, and
 * SilentRunner as the ISilentRunner. The centralized upgrade installer registers the same
 * exception factory but binds ISilentRunner to a different runner.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Installer.Silent.Exceptions;

namespace ValteMex.Administration.Installer.Silent
{
    public class SilentModeInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.RegisterTransient<IAutoUpdateReporter, ValteMex.Administration.Installer.Silent.Reporters.AutoUpdateConsoleReporter>();
            container.RegisterTransient<IDiagnosticsReporter, ValteMex.Administration.Installer.Silent.Reporters.DiagnosticsReporter>();
            container.RegisterTransient<IInstallationReporter, ValteMex.Administration.Installer.Silent.Reporters.InstallationReporter>();
            container.RegisterTransient<ISilentRunnerExceptionFactory, SilentRunnerExceptionFactory>();
            container.RegisterSingleton<ISilentRunner, SilentRunner>();
        }    
    }
}
