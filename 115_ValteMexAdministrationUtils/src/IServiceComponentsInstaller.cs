using Castle.Windsor;

namespace ValteMex.Administration.Utils
{
    /// <summary>
    /// Installs AdminService components which are not running for Piper webservice. In this way Piper webservice can initiate certificate update. All components will be flagged to auto-start.
    /// </summary>
    public interface IServiceComponentsInstaller
    {
        /// <summary>
        /// Installs administration service components.
        /// </summary>
        /// <param name="container">The IoC container.</param>
        void InstallAdministrationServiceComponents(IWindsorContainer container);
    }
}
