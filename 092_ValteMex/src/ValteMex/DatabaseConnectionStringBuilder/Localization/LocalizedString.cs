/*
 * Looks up UI text by key in a resource set chosen by the Language property, loading that set once
 * on first use, and turns [newline] markers into line breaks.
 */
using System;
using System.Globalization;
using System.Resources;
using ValteMex.DatabaseConnectionStringBuilder.Resources;

namespace ValteMex.DatabaseConnectionStringBuilder.Localization
{
    enum Language
    {
        English
    }

    static class LocalizedString
    {
        private static ResourceManager resources;

        public static Language Language { get; set; }
        private static ResourceManager Resources
        {
            get
            {
                // The type name comes from the Language value, so English gives
                // ValteMex.DatabaseConnectionStringBuilder.Resources.English; the manager is
                // cached, so changing Language after the first lookup has no effect.
                if (resources == null)
                    resources = new ResourceManager(Type.GetType(string.Format("{0}.{1}", "ValteMex.DatabaseConnectionStringBuilder.Resources", Language.ToString())));
                return resources;
            }
        }

        public static string GetString(string key)
        {
            return Replacements(Resources.GetString(key, CultureInfo.CurrentCulture));
        }

        private static string Replacements(string s)
        {
            return s.Replace("[newline]", Environment.NewLine);
        }
    }
}
