namespace ValteMex.NTM.Client
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.VisualBasic.ApplicationServices;

    /// <summary>
    ///     NAH application (that is a singleton) allow only one instance running.
    /// </summary>
    /// <remarks>
    ///     Disable Windows Forms Application Framework in project properties -> Application -> Compiling options -> Enable application framework.
    ///
    ///     Application Events (event handlers)
    ///     Startup Occurs when the startup form is created but before it is shown.
    ///     Shutdown Occurs after all application forms are closed. This event is not raised if the application terminates abnormally.
    ///     UnhandledException Occurs if the application encounters an unhandled exception.
    ///     StartupNextInstance Occurs when a single-instance application is started while an instance of that application is already running.
    ///     NetworkAvailabilityChanged Occurs when the network connection is connected or disconnected.
    /// </remarks>
    public class NTMApplication : WindowsFormsApplicationBase
    {
        /// <summary>
        ///     Thread safety lckObject.
        ///     This lock object is necessary to RunNewMainApp static method and when multiple application instance send old instance to front (i.e. for multiple double clicks on "My ValteMex NTM.lnk").
        /// </summary>
        private static readonly object lockObject = new object();

        /// <summary>
        ///     Initializes a new instance of the <see cref="NTMApplication" /> class.
        /// </summary>
        public NTMApplication()
        {
            // A second launch does not start a new process; its command line arrives through
            // StartupNextInstance instead.
            this.IsSingleInstance = true;
            this.EnableVisualStyles = true;

            //// sets the shutdown mode. In NahMaaP EXE application, the actual MainForm determines shutdown.
            this.ShutdownStyle = ShutdownMode.AfterMainFormCloses;

            ////The StartupNextInstance event occurs only when a single - instance Windows Forms application is started while another instance is still running.
            this.StartupNextInstance += this.NtmApplicationStartupNextInstance;
        }

        protected override void OnCreateMainForm()
        {
            this.MainForm = new MainApp();

            this.MainForm.Closing += this.MainFormClosing;

            ((MainApp)this.MainForm).Args = new string[this.CommandLineArgs.Count];

            // The launch arguments are copied into the window's own array, so later changes to
            // CommandLineArgs do not reach it.
            this.CommandLineArgs.CopyTo(((MainApp)this.MainForm).Args, 0);
        }

        /// <summary>
        /// Handles the Closing event of the MainForm control. This allows clicking a link wheile toplogy editor is open without being taken back to the main window.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MainFormClosing(object sender, EventArgs e)
        {
            // get only MainApp forms
            List<MainApp> mainAppInstances = OpenForms.OfType<MainApp>().ToList();

            // Only when the current main form is closing and another MainApp is still open is
            // MainForm handed over, so the shutdown style does not end the process while other map
            // windows remain.
            if (sender == this.MainForm && mainAppInstances.Count() > 1)
            {
                // Picks the first remaining MainApp in OpenForms order; the closing form itself is
                // excluded.
                this.MainForm = mainAppInstances.Except(new[] { sender as MainApp }).First();
            }
        }

        /// <summary>
        /// Nahs the maan p application startup next instance.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">
        /// The event data holding the command line of the new instance.
        /// </param>
        private void NtmApplicationStartupNextInstance(object sender, StartupNextInstanceEventArgs eventArgs)
        {
            // Serializes launches that arrive close together, so two quick launches with the same
            // map path cannot both pass the open-map check before either window exists.
            lock (lockObject)
            {
                string[] args = new string[eventArgs.CommandLine.Count];
                eventArgs.CommandLine.CopyTo(args, 0);

                // collect all open MainApp instances and check if any of them is editing currently same map and if yes do not open another instance of NetworkAtlas
                if (args.Length != 0 &&
                    OpenForms.OfType<MainApp>().Select(openForm => openForm.CurrentMapPath).Any(currentMapPath => !string.IsNullOrEmpty(currentMapPath) && currentMapPath.Equals(args[0], StringComparison.OrdinalIgnoreCase)))
                {
                    return;
                }

                // Each extra window gets its own thread and message loop; ShowDialog blocks that
                // thread until the window closes.
                var mainAppThead = new Thread(this.RunNewMainAppInternal);

                // Windows Forms windows need a single-threaded apartment; this must be set before
                // Start or it has no effect.
                mainAppThead.SetApartmentState(ApartmentState.STA);

                mainAppThead.Start(args);
            }
        }

        /// <summary>
        /// Runs the new main application internal.
        /// </summary>
        /// <param name="args">The args.</param>
        private void RunNewMainAppInternal(object args)
        {
            var mainApp = new MainApp();

            // The thread start argument is always the string array built by the startup handler.
            mainApp.Args = (string[])args;
            mainApp.ShowDialog();
        }

        /// <summary>
        /// Runs the new main app.
        /// </summary>
        /// <param name="mapPath">The map path.</param>
        public static void RunNewMainApp(string mapPath)
        {
            var mainAppThread = new Thread(RunNewMainAppInternalStatic);

            mainAppThread.SetApartmentState(ApartmentState.STA);

            mainAppThread.Start(mapPath);
        }

        /// <summary>
        /// Run a new instance of MainApp. Useful when the original instance runs inside of another app (NPM).
        /// </summary>
        /// <param name="args">MainApp Args.</param>
        private static void RunNewMainAppInternalStatic(object args)
        {
            var frm = new MainApp();
            // Wraps the single map path as the only argument, the same shape a command-line launch
            // passes.
            frm.Args = new string[] { (string)args };

            frm.ShowDialog();
        }
    }
}
