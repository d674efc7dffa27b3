using System;
using System.Threading;
using System.Globalization;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Helpers
{
    /// <summary>
    /// General helper class to help localize messages
    /// </summary>
    public static class LocalizeMessageHelper
    {
        /// <summary>
        /// Helper to ensure that a localized message gets rendered in the default locale when it is needed for logging or other purposes
        /// </summary>
        /// <param name="fn">Function returning the message</param>
        /// <returns>Localized message using der default locale</returns>
        public static string GetMessageInDefaultLocale(Func<string> fn)
        {
            var localizedMsg = string.Empty;

            var currentCultureInfo = Thread.CurrentThread.CurrentUICulture;
            var currentCultureLocale = Thread.CurrentThread.CurrentCulture;

            // Both the UI culture and the formatting culture switch to en-US, so resource lookup
            // and number or date formatting both follow it.
            try
            {
                var defaultCulture = new CultureInfo("en-US");
                Thread.CurrentThread.CurrentUICulture = defaultCulture;
                Thread.CurrentThread.CurrentCulture = defaultCulture;

                localizedMsg = fn.Invoke();
            }
            finally
            {
                // Runs even if fn throws or is null, so the thread never keeps en-US after this
                // call.
                Thread.CurrentThread.CurrentUICulture = currentCultureInfo;
                Thread.CurrentThread.CurrentCulture = currentCultureLocale;
            }

            return localizedMsg;
        }
    }
}
