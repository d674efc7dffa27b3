/*
 * Finds locales in two ways. GetInstalledLocales looks for culture-named subfolders of an install
 * path that hold the entry assembly's satellite DLL. GetLocalesInExecutable takes culture-like
 * segments from the resource names embedded in this assembly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace ValteMex.Licensing.Installer
{
    internal class InstalledLocalesProvider : IInstalledLocalesProvider
    {
        public IEnumerable<string> GetInstalledLocales(string installPath)
        {
            // For example, an entry assembly named "Setup" needs "Setup.resources.dll" inside a
            // folder such as "fr".
            string resourceName = Assembly.GetEntryAssembly().GetName().Name + ".resources.dll";
            List<string> installed = new List<string>();

            if(string.IsNullOrEmpty(installPath))
            {
                return installed;
            }
            
            foreach (string directory in Directory.GetDirectories(installPath))
            {
                DirectoryInfo parent = new DirectoryInfo(directory);

                if (IsValidLocale(parent.Name))
                {
                    if (parent.GetFiles(resourceName).Length > 0)
                    {
                        installed.Add(parent.Name);
                    }
                }
            }

            return installed;
        }

        private static bool IsValidLocale(string locale)
        {
            if(string.IsNullOrEmpty(locale))
            {
                return false;
            }

            // GetCultureInfo throws for names it does not recognise; the catch turns that into
            // false, so a folder such as "bin" is skipped.
            try
            {
                CultureInfo.GetCultureInfo(locale);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public IEnumerable<string> GetLocalesInExecutable()
        {
            var result = new List<string>();

            string[] allResources = GetType().Assembly.GetManifestResourceNames();
            // Captures a run of two or more word or hyphen characters that is followed by one more
            // character and then "resources"; for "App.Strings.fr.resources" the match is "fr".
            // The match on "resources" is case-sensitive.
            var regexFilter = new Regex(@"[\w-]{2,}(?=.resources\b)");

            foreach (var resource in allResources)
            {
                if (regexFilter.IsMatch(resource))
                {
                    result.Add(regexFilter.Match(resource).ToString());
                }
            }
            
            return result;
        }
    }
}
