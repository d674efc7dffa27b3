/*
 * Applies one process-wide UI culture to threads through a chainable extension method. The culture
 * is chosen once from the locale configuration.
 */
using System.Globalization;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.i18n;

namespace ValteMex.Netflow.Common
{
    public static class LocaleHelper
    {
        private static readonly Log log = new Log();
        /// <summary>
        /// Marked volatile so that a thread seeing a non-null value also sees the fully built
        /// culture without taking the lock.
        /// </summary>
        private static volatile CultureInfo uiCulture;
        private static readonly object syncRoot = new object();

        public static Thread UseUICultureFromConfiguration(this Thread thread)
        {
            // Reading UICulture here already triggers the one-time lookup on the first call.
            log.DebugFormat("Setting UICulture of thread[name:{0}] to {1}", thread.Name, UICulture);
            thread.CurrentUICulture = UICulture;
            return thread;
        }

        private static CultureInfo UICulture
        {
            get
            {
                // Double-checked locking: the lock is taken only until the first assignment, and
                // the inner check stops two threads from both computing the culture.
                if (uiCulture == null)
                {
                    lock (syncRoot)
                    {
                        if (uiCulture == null)
                        {
                            uiCulture = LocaleConfiguration.SuggestLocaleForThread(LocaleConfiguration.ThreadType.Other);
                        }
                    }
                }
                return uiCulture;
            }
        }
    }
}
