/*
 * Registers with a Castle Windsor container, through the RegisterTransient and RegisterSingleton
 * extensions, the operation factory and runner exception factory for centralized upgrades, and
 * binds ISilentRunner to SilentCentralizedUpgradeRunner, so that a silent run resolved from this
 * container performs a centralized upgrade.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Installer.Services;
using ValteMex.Administration.Installer.Silent.CentralizedUpgrade;
using ValteMex.Administration.Installer.Silent.Exceptions;

namespace ValteMex.Administration.Installer.Silent
{
    public class SilentCentralizedUpgradeModeInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.RegisterTransient<ISlientCentralizedUpgradeOperationFactory, SlientCentralizedUpgradeOperationFactory>();
            container.RegisterTransient<ISilentRunnerExceptionFactory, SilentRunnerExceptionFactory>();
            container.RegisterSingleton<ISilentRunner, SilentCentralizedUpgradeRunner>();
        }
    }
}
