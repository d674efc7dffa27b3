/*
 * Holds one container for the whole process, built once on first use. It is taken from the shared
 * orchestrator container, then extended by the VeloCloud common installer and by this project's
 * installer.
 */
using Castle.Windsor;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.IoC
{
  public static class Container
  {
    private static IWindsorContainer container;

    static Container()
    {
      InitContainer();
    }

    private static void InitContainer()
    {
      container = Orchestrators.Common.IoC.Container.GetContainer();

      Orchestrators.VeloCloud.Common.IoC.Installer.Install(container);
      Installer.Install(container);
    }

    public static IWindsorContainer GetContainer()
    {
      return container;
    }

    /// <summary>
    /// The body is empty. Calling it only touches the class, so the static constructor runs and the
    /// container is built.
    /// </summary>
    public static void Init()
    {

    }
  }
}
