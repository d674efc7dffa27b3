#region using

using System.Runtime.InteropServices;
using System;
using System.Text;
using System.Threading;
using System.Globalization;
using ValteMex.Logging;
using ValteMex.Orion.Common;

#endregion

namespace ValteMex.Orion.Core.Common.Proxy.I18N
{
    /// <summary>
    /// The aim of this class is to provide mechanisms to prevent latency and performance issues 
    /// that can arise because of unnecessary calls to unmanaged code.
    /// <para>For example, calls to GetUserDefaultLocaleName unmanaged function require special attention.
    /// GetUserDefaultLocaleName depends on underlying services to return a result and asynchronous operations 
    /// are carried behind the scenes that can delay the needed work to be done. 
    /// Under certain circumstances, you may end up waiting for one to three seconds 
    /// for GetUserDefaultLocaleName, and GetUserDefaultLCID, and LCIDToLocaleName functions to return their results</para>
    /// </summary>
    public class I18NConfigMemory
    {
        /// <summary>
        /// For the maximum number of bytes used by the locale name, including a terminating
        /// null byte. So the value is fixed and will not cause adding dependence to another assembly.
        /// Ref: http://msdn.microsoft.com/en-us/library/dd373814%28VS.85%29.aspx
        /// </summary>
        private const int LOCALE_NAME_MAX_LENGTH = 85;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        /// <summary>
        /// Singleton pattern
        /// </summary>
        private I18NConfigMemory()
        {
            // Captures the UI culture of whichever thread first triggers this type's static
            // initialization. Every later call to GetMemorizedCultureUIInfo returns that same
            // object, whatever the calling thread's culture is.
            cultureUIInfo = Thread.CurrentThread.CurrentUICulture;
        }

        #region Unmanaged Functions
        [DllImport("kernel32.dll")]
        private static extern int GetUserDefaultLCID();

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int GetUserDefaultLocaleName([MarshalAs(UnmanagedType.LPTStr)] StringBuilder lpLocaleName,
                                                           int cchLocaleName);
        #endregion

        #region Common utility functions

        /// <summary>
        /// This function is called once when memory singleton is being constructed.
        /// </summary>
        /// <returns>Returns a language name in <i>xx-XX</i> format.</returns>
        public static string GetUserDefaultLanguage()
        {
            // Sized to the locale-name maximum, including the terminating null, so the
            // Vista-and-later call has room for any name.
            var langName = new StringBuilder(LOCALE_NAME_MAX_LENGTH);

            try
            {
                // Ref: http://msdn.microsoft.com/en-us/library/dd373814%28VS.85%29.aspx
                if (OSVersionHelper.IsWindowsVistaOrAbove(Environment.OSVersion.Version))
                {
                    /* GetUserDefaultLocaleName, min. supported client ver. Vista Build 6000, min. supported server ver. Windows 2008 Build 6000
                     */
                    if (GetUserDefaultLocaleName(langName, LOCALE_NAME_MAX_LENGTH) == ERROR_INSUFFICIENT_BUFFER)
                    {
                        throw new Exception(
                            String.Format("GetUserDefaultLocaleName requested buffer (LOCALE_NAME_MAX_LENGTH = {0}) was too small.", LOCALE_NAME_MAX_LENGTH)
                            );
                    }
                }
                else
                {
                    /* LCIDToLocaleName, like GetUserDefaultLocaleName, exists only from Vista on, so the
                     * name of the user's default LCID is taken from the framework's culture data.
                     */
                    langName = new StringBuilder(new CultureInfo(GetUserDefaultLCID()).Name);
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Failed to get user default culture, Exception: {0}", ex);
                // Logged and rethrown, so callers still receive the original exception and no
                // partial name is returned.
                throw;
            }
            
            return langName.ToString();
        }
        #endregion
        
        #region Read-only methods for async callers

        /// <summary>
        /// Accessing memorized cultureUIInfo for web AppLocation view to use.
        /// </summary>
        /// <returns>It returns the same thread information retrieved 
        /// by <code>System.Threading.Thread.CurrentThread.CurrentUICulture</code> which is still expensive.
        /// <para>So we use the memorized one once initially retrieved during singleton instance constructor is called.</para>
        /// </returns>
        public static CultureInfo GetMemorizedCultureUIInfo()
        {
            return cultureUIInfo;
        }
                
        #endregion

        #region Local variables
        /// <summary>
        /// Static initializers run in textual order. This field has no initializer, so the value
        /// set by the constructor on the next line stands. An initializer placed after that line
        /// would overwrite it. log is initialized after instance, so the constructor must not use
        /// it.
        /// </summary>
        private static CultureInfo cultureUIInfo;
        private static I18NConfigMemory instance = new I18NConfigMemory();
        private static readonly Log log = new Log();
        #endregion
    }
}
