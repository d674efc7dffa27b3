/*
 * A Castle Windsor installer that registers the file catalog, temp file, PowerShell, Authenticode
 * and logger-factory services through the RegisterSingleton extension, so resolves from the
 * container share one instance of each service.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.ReleaseManagement.Model.Security;
using ValteMex.ReleaseManagement.Model.Services;

namespace ValteMex.Administration.Utils
{
    public class SecurityUtilsInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.RegisterSingleton<IFileCatalog, FileCatalog>();
            container.RegisterSingleton<ITempFileService, TempFileService>();
            container.RegisterSingleton<IPowerShellService, PowerShellService>();
            container.RegisterSingleton<IAuthentiCodeService, AuthentiCodeService>();
            container.RegisterSingleton<ILoggerFactory, RmsLoggerFactory>();
        }
    }
}
