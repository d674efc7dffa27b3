/*
 * Runs a message-producing callback with the current thread's UI and formatting cultures
 * temporarily set to en-US, so resource lookups and formatting inside it produce English text.
 * Both cultures are restored afterwards.
 */
using System;
using System.Threading;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public static class LocalizeMessageHelper
    {
        public static string GetMessageInDefaultLocale(Func<string> fn)
        {
            var resultMessage = string.Empty;
            var actualUICulture = Thread.CurrentThread.CurrentUICulture;
            var actualCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                var defaultCulture = new System.Globalization.CultureInfo("en-US");
                Thread.CurrentThread.CurrentUICulture = defaultCulture;
                Thread.CurrentThread.CurrentCulture = defaultCulture;

                resultMessage = fn();
            }
            finally
            {
                // Restoring in finally means a throwing callback cannot leave the thread on en-US;
                // the exception still propagates and nothing is returned.
                Thread.CurrentThread.CurrentUICulture = actualUICulture;
                Thread.CurrentThread.CurrentCulture = actualCulture;
            }

            return resultMessage;
        }
    }
}
