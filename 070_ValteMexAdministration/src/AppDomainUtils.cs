/*
 * Hooks two process-wide events on the current AppDomain. AssemblyResolve loads
 * Microsoft.Web.Administration from the system inetsrv folder when the normal probe fails.
 * UnhandledException logs whatever reached the top of a thread uncaught. Each call to Initialize
 * adds both handlers again rather than replacing them.
 */
namespace ValteMex.Administration
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.ExceptionServices;
    using ValteMex.Logging;

    public static class AppDomainUtils
    {
        private static readonly Log log = new Log();

        private const string MWA_AssemblyName = "Microsoft.Web.Administration";
        private const string MWA_FullAssemblyName = "Microsoft.Web.Administration, Version=7.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35";

        public static void Initialize()
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AppDomain_AssemblyResolve);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(AppDomain_UnhandledException);
        }

        [HandleProcessCorruptedStateExceptions]
        private static void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object, so three cases are logged: an Exception, some
            // other thrown object, or null.
            var exception = e.ExceptionObject as Exception;

            if (exception != null)
            {
                log.Error("Unhandled exception.", exception);
            }
            else if (e.ExceptionObject != null)
            {
                log.ErrorFormat("Non-exception object of type {0} was thrown and not caught: {1}",
                    e.ExceptionObject.GetType(), e.ExceptionObject);
            }
            else
            {
                log.Error("NULL Exception was thrown and unhandled");
            }
        }

        private static Assembly AppDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name == MWA_AssemblyName || args.Name == MWA_FullAssemblyName)
            {
                // SpecialFolder.System is the system directory, so the path is
                // System32\inetsrv\Microsoft.Web.Administration.dll, passed on as a file URI
                // string.
                var mwaPath = new Uri(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System),
                                                   "inetsrv", "Microsoft.Web.Administration.dll")).ToString();
                return Assembly.UnsafeLoadFrom(mwaPath);
            }
            else
            {
                return null;
            }
        }
    }
}
