/*
 * Hosts the administration services as a Windows service. OnStart returns at once and does the
 * work on a background thread: it initializes ServiceContainer with the options, resolves
 * IServices, starts them and then runs the startable components, in that order. If initialization
 * throws, the thread logs the error, waits 15 seconds and stops the service. OnStop first
 * finalizes sending through the oip handler. It then waits while the service control manager still
 * reports StartPending, disposes the services and cleans up the container. The services field is
 * shared by the start thread and the stop path.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils;
using ValteMex.Logging;

namespace ValteMex.Administration
{
    internal class AdministrationService : ServiceBase
    {
        private static readonly Log log = new Log();

        private readonly IOptions options;
        /// <summary>
        /// Set either by the two-argument constructor or by the start thread once the container is
        /// ready, and set back to null by InternalStop.
        /// </summary>
        private IServices services;
        private IContainer components;

        public AdministrationService(IOptions options)
        {
            Require.NotNull(options, nameof(options));
            this.options = options;

            this.InitializeComponent();
        }

        public AdministrationService(IServices services, IOptions options) : this(options)
        {
            this.services = services;
        }

        protected override void OnStart(string[] args)
        {
            log.Debug("OnStart");
            // IsBackground keeps this thread from holding the process open, and OnStart does not
            // wait for it to finish.
            new Thread(() =>
                {
                    try
                    {
                        ServiceContainer.Initialize(() => { log.Debug("Attempt to close Windows Service!"); }, this.options, true);
                    }
                    catch (Exception e)
                    {
                        log.FatalFormat("Error when initializing ServiceContainer. Cannot continue\n{0}", e.ToString());
                        log.Info("Shutting down in 15 seconds");
                        Thread.Sleep(TimeSpan.FromSeconds(15));
                        // Nothing is resolved when initialization fails, so services stays null
                        // and InternalStop's null check covers the following OnStop.
                        Stop();
                        return;
                    }

                    this.services = ServiceContainer.Resolve<IServices>();
                    this.InternalStart();
                    // Startable components run only after the services have started.
                    ServiceContainer.RunStartableComponents();
                })
                {
                    IsBackground = true
                }.Start();
        }

        protected override void OnStop()
        {
            log.Debug("OnStop");
            this.FinalizeOipSending();
            var serviceController = new ServiceController(this.ServiceName);
            // ServiceController caches its Status, so Refresh is needed on each pass to see a
            // change; Sleep(0) only yields the thread between checks.
            while (serviceController.Status.Equals(ServiceControllerStatus.StartPending))
            {
                Thread.Sleep(0);
                serviceController.Refresh();
            }

            this.InternalStop();

            // If the service still reports Running after the services are disposed, it is asked to
            // stop both through ServiceBase and through the controller.
            if (serviceController.Status.Equals(ServiceControllerStatus.Running))
            {
                this.Stop();
                serviceController.Stop();
            }

            ServiceContainer.CleanUp();
        }

        internal void InternalStart()
        {
            this.services.Start();
        }

        internal void InternalStop()
        {
            this.services?.Dispose();
            this.services = null;
        }

        private void FinalizeOipSending()
        {
            log.Debug("Finalize oip sending");
            var oipHandler = ServiceContainer.GetOipHandlerInstance();
            oipHandler?.FinalizeSending();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OnStop looks the service up by this name through ServiceController.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "ValteMexAdministration";
        }
    }
}
