using System;
using Castle.Windsor;
using Microsoft.Extensions.Logging;

namespace ValteMex.Diagnostics
{
    /// <summary>
    /// Collects the diagnostics of this machine into a zip: the output file is the first argument,
    /// else the product's default output file.
    /// </summary>
    internal static class Program
    {
        private static IWindsorContainer container;

        private static int Main(string[] args)
        {
            InstallServices();
            using (var engine = new DiagnosticsEngine(AppDomain.CurrentDomain.BaseDirectory))
            {
                if (args.Length > 0)
                    engine.OutputZipFile = args[0];
                engine.LoadAllGroups();
                engine.RunTasksStatusChanged += (sender, e) =>
                {
                    if (e.Finished)
                        Console.WriteLine($"{e.PercentCompleted,3}% {e.Description}");
                };
                engine.RunTasks(5, null);
                Console.WriteLine(engine.OutputZipFile);
            }
            return 0;
        }

        /// <summary>
        /// Installs logging for the plug-in framework (031) and the task plug-ins that log through
        /// 148, once per AppDomain, before any class with a static logger is used.
        /// </summary>
        internal static void InstallServices()
        {
            if (container != null)
                return;
            Pluggability.IoC.Installer.LoggerProviders = new ILoggerProvider[0];
            DepInjectedClassWalker.IoC.Installer.LoggerProviders = new ILoggerProvider[0];
            container = new WindsorContainer().Install(new Pluggability.IoC.Installer(), new DepInjectedClassWalker.IoC.Installer());
        }
    }
}
