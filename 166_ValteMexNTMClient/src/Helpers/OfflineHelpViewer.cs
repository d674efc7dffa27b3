/*
 * Launches the browser registered for HTTP links on the help site, at the guide start page or,
 * given an anchor, at a context-help id, passing the quoted URL as its only argument.
 */
using System;
using Microsoft.Win32;

namespace ValteMex.NTM.Client.Helpers
{
    public static class OfflineHelpViewer
    {
        private static string GetDefaultBrowserPath()
        {
            // Takes the text between the first pair of double quotes in the registered open
            // command, so a value of "C:\b.exe" "%1" yields C:\b.exe.
            using (RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey("HTTP\\shell\\open\\command", false))
                return ((string) registryKey.GetValue(null, null)).Split(new char[1]
                {
          '"'
                })[1];
        }

        private static string QuoteString(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (!value.StartsWith("\""))
                    value = "\"" + value;
                if (!value.EndsWith("\""))
                    value += "\"";
            }

            return value;
        }

        public static void Show()
        {
            Show(null);
        }

        public static void Show(string anchor)
        {
            // A null or empty anchor selects the guide page; otherwise the anchor is escaped into
            // the cshid query.
            string url = "https://documentation.help.example/en/success_center/ntm/" + (string.IsNullOrEmpty(anchor) ? "content/ntm_administrator_guide.htm" : "?cshid=" + Uri.EscapeDataString(anchor));
            new System.Diagnostics.Process() { StartInfo = { FileName = GetDefaultBrowserPath(), Arguments = QuoteString(url) } }.Start();
        }
    }
}
