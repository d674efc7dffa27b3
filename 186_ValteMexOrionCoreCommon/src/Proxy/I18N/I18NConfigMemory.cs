/*
 * Keeps a process-wide snapshot of a UI culture and reads the user's default locale name from
 * Windows. The snapshot is taken once, when the type's static fields initialize.
 * I18NMessageInspector later falls back to it when a request's locale can't be applied.
 * GetUserDefaultLanguage does not use that snapshot and asks the OS directly.
 */
using System;
using System.Text;
using ValteMex.Logging;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Threading;

namespace ValteMex.Orion.Core.Common.Proxy.I18N
{
    public class I18NConfigMemory
    {
        private const int LOCALE_NAME_MAX_LENGTH = 85;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;
        private static readonly Log log = new Log();
        /// <summary>
        /// Built only so the private constructor runs during static initialization and fills
        /// cultureUIInfo from whichever thread first touches the type.
        /// </summary>
        private static I18NConfigMemory instance = new I18NConfigMemory();

        private static System.Globalization.CultureInfo cultureUIInfo;

        [DllImport("kernel32.dll")]
        private static extern int GetUserDefaultLCID();

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int GetUserDefaultLocaleName([MarshalAs(UnmanagedType.LPTStr)] StringBuilder lpLocaleName, int cchLocaleName);

        private I18NConfigMemory ()
        {
            cultureUIInfo = Thread.CurrentThread.CurrentUICulture;
        }

        public static string GetUserDefaultLanguage()
        {
            StringBuilder locale = new StringBuilder(LOCALE_NAME_MAX_LENGTH);

            try
            {
                if (Orion.Common.OSVersionHelper.IsWindowsVistaOrAbove(Environment.OSVersion.Version))
                {
                    if (GetUserDefaultLocaleName(locale, LOCALE_NAME_MAX_LENGTH)
                            == ERROR_INSUFFICIENT_BUFFER)
                        throw new Exception(string.Format("GetUserDefaultLocaleName requested buffer (LOCALE_NAME_MAX_LENGTH = {0}) was too small.", LOCALE_NAME_MAX_LENGTH));
                }
                else
                {
                    var lcid = GetUserDefaultLCID();

                    // LCIDToLocaleName, like GetUserDefaultLocaleName, exists only from Vista on, so
                    // the name of the user's default LCID is taken from the framework's culture data.
                    locale = new StringBuilder(new CultureInfo(lcid).Name);
                }
            }
            catch (Exception e)
            {
                // Failures are logged with the full exception and rethrown, so callers still see
                // the original error.
                log.ErrorFormat("Failed to get user default culture, Exception: {0}", e);
                throw;
            }
            return locale.ToString();
        }

        /// <summary>
        /// Returns the snapshot taken at type initialization; it is not refreshed when thread
        /// cultures change later.
        /// </summary>
        public static CultureInfo GetMemorizedCultureUIInfo()
        {
            return cultureUIInfo;
        }
    }
}
