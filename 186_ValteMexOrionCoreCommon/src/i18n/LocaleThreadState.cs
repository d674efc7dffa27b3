/*
 * Scopes a UI-culture change to a using block. A factory snapshots the thread's culture and UI
 * culture and then sets the new UI culture; Dispose writes both snapshots back.
 */
using System;
using System.Globalization;
using System.Threading;

namespace ValteMex.Orion.Core.Common.i18n
{
    /// <summary>
    /// This class changes a global context for operation part. Recommended used form is:
    ///
    /// using (LocaleThreadState.EnsurePrimaryLocale())
    /// {
    ///     some operation
    ///     
    /// } // return previously used context (culture in this case context)
    ///
    /// </summary>
    public class LocaleThreadState : IDisposable
    {
        private CultureInfo oldCulture;
        private CultureInfo oldUICulsture;

        /// <summary>
        /// Use EnsureLocale or EnsurePrimaryLocale
        /// </summary>
        private LocaleThreadState()
        {
            // Both cultures are captured even though the factories only change the UI culture, so
            // Dispose also undoes any CurrentCulture change made inside the block.
            this.oldUICulsture = Thread.CurrentThread.CurrentUICulture;
            this.oldCulture = Thread.CurrentThread.CurrentCulture;
        }

        public static LocaleThreadState EnsurePrimaryLocale()
        {
            // The snapshot is taken before the culture changes; reversing these steps would make
            // Dispose restore the new culture.
            LocaleThreadState context = new LocaleThreadState();
            Thread.CurrentThread.CurrentUICulture = LocaleConfiguration.SuggestLocaleForThread(LocaleConfiguration.ThreadType.Other);
            return context;
        }

        public static LocaleThreadState EnsureLocale(CultureInfo uiCulture)
        {
            // Checked before the snapshot, so a null argument leaves the thread untouched.
            if (uiCulture == null)
                throw new ArgumentNullException("uiCulture");

            LocaleThreadState context = new LocaleThreadState();
            Thread.CurrentThread.CurrentUICulture = uiCulture;
            return context;
        }

        public void Dispose()
        {
            if (oldCulture != null)
            {
                Thread.CurrentThread.CurrentCulture = oldCulture;
                // Clearing each field makes a second Dispose call a no-op.
                oldCulture = null;
            }

            if (oldUICulsture != null)
            {
                Thread.CurrentThread.CurrentUICulture = oldUICulsture;
                oldUICulsture = null;
            }
        }

    }
}
