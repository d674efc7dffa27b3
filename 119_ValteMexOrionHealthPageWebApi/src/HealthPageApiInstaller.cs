/*
 * Wires the health page's services into a Windsor container: data repositories, a translator tied
 * to this assembly's text resources, the diagnostics proxy factory, the update broker, the two
 * pollers, a Web API filter and every ApiController in the executing assembly. Components
 * registered without a lifestyle get Windsor's default singleton lifestyle, so the pollers and the
 * broker are shared. The localization controller and the API controllers are scoped.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Internationalization;
using ValteMex.Orion.HealthPage.WebApi.Controllers;
using ValteMex.Orion.HealthPage.WebApi.DataAccess;
using ValteMex.Orion.HealthPage.WebApi.Hubs;
using ValteMex.Orion.HealthPage.WebApi.Services;
using ValteMex.Orion.Web.I18n;
using System.Collections.Generic;
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Filters;

namespace ValteMex.Orion.HealthPage.WebApi
{
    public class HealthPageApiInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, Castle.MicroKernel.SubSystems.Configuration.IConfigurationStore store)
        {
            container.Register(
                Component.For<IActiveDiagnosticResultsRepository>().
                          ImplementedBy<ActiveDiagnosticResultsRepository>());
            container.Register(
                Component.For<IOrionServersRepository>().
                          ImplementedBy<OrionServersRepository>());
            container.Register(
                Component.For<ISilencedChecksRepository>().
                          ImplementedBy<SilencedChecksRepository>());
            container.Register(Component
                .For<ICategoryRepository>()
                .ImplementedBy<CategoryRepository>());
            // The resource loader's current culture and its only available culture are both the
            // culture current when Install runs, and the translator reads the assembly file that
            // holds Strings.GetTextResources; the name lets consumers ask for this instance by
            // key.
            container.Register(Component.For<ITranslator>()
                .ImplementedBy<Translator>().DependsOn(
                    Dependency.OnValue<ITranslationProvider>(new ResourceLoader(
                        System.Globalization.CultureInfo.CurrentCulture,
                        new List<System.Globalization.CultureInfo>
                            {
                                System.Globalization.CultureInfo.CurrentCulture
                            })
                    ),
                    Dependency.OnValue<string[]>(new string[] {
                        typeof( Strings.GetTextResources ).Assembly.Location })
                        ).Named("ohp.translator"));
            // The service override makes the controller receive the translator registered under
            // that name rather than any other ITranslator in the container.
            container.Register(Component.For<LocalizationController>()
                .DependsOn(
                    ServiceOverride.ForKey<ITranslator>().Eq("ohp.translator")
                )
                .LifestyleScoped());
            container.Register(Component.For<ActiveDiagnosticsProxyFactory>());
            container.Register(
                Component.For<IUpdateBroker>().ImplementedBy<UpdateBroker>());
            container.Register(Component.For<TestListPoller>());
            container.Register(Component.For<DbPoller>());
            container.Register(Component.For<IFilter>().
                ImplementedBy<NotifyDbPollerFilter>());
            // Picks up every ApiController subclass in this assembly, so new controllers need no
            // explicit registration here.
            container.Register(
                Classes.FromAssembly(Assembly.GetExecutingAssembly())
                .BasedOn<ApiController>()
                .LifestyleScoped());
        }
    }
}
