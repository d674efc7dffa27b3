/*
 * Sends unhandled exceptions from both the Windows Forms UI thread and the AppDomain to one
 * handler that logs them and shows them on the console or in a message box. SubscribeToExceptions
 * stores the display mode in a static field read by the handler, so the last call decides the
 * mode.
 */
using System;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ValteMex.Logging;

using SystemApplication = System.Windows.Forms.Application;

namespace ValteMex.Netflow.Utils
{
    public class UnhandledExceptionInterceptor
    {
        static private readonly Log log = new Log();

		private static bool isConsoleMode;

        public static void SubscribeToExceptions(bool consoleMode)
        {
	        isConsoleMode = consoleMode;

            SystemApplication.ThreadException += new ThreadExceptionEventHandler(AppThreadException);
            // CatchException makes UI thread exceptions raise ThreadException instead of crashing;
            // Windows Forms throws if this mode is set after the first window is created, so
            // subscribing must happen early.
            SystemApplication.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(AppDomainHandler);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private static void AppThreadException(object sender, ThreadExceptionEventArgs t)
        {
            // Passes true as isTerminating although the application keeps running after this
            // handler returns.
            UnhandledExceptionEventArgs args = new UnhandledExceptionEventArgs(t.Exception, true);
            AppDomainHandler(sender, args);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private static void AppDomainHandler(object sender, UnhandledExceptionEventArgs args)
        {
            if (log == null)
                return;

            string message;
            Exception exception = args.ExceptionObject as Exception;

            if (exception != null)
            {
                message = string.Format("UnhandledException was caught : {0}", exception);
                log.Error(message);

                StringBuilder sb = new StringBuilder();
                // Walks the InnerException chain outermost first, adding message, stack trace and
                // type for each level.
                while (exception != null)
                {
                    sb.AppendFormat("Message: {0}\r\n Stack Trace: {1} \r\n Type: {2}", exception.Message, exception.StackTrace, exception.GetType().FullName);
                    exception = exception.InnerException;
                }

                message = string.Format("Unhandled exception: {0}", sb);
            }
            else
            {
                message =
                    string.Format("Non-exception object of type {0} was thrown and not caught: {1}",
                                  args.ExceptionObject.GetType(), args.ExceptionObject);
            }

            log.Error(message);

	        // In console mode the report is written to standard output; otherwise a modal error
	        // box waits for the user.
	        if (isConsoleMode)
				Console.WriteLine(message);
	        else
				MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
    }
}
