using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using ValteMex.Licensing.Framework.Diagnostic;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// On some non-English operating systems (German, French and probably others)
    /// the .NET Framework call Thread.CurrentThread.CurrentUICulture throws an exception like
    /// "CurrentUICulture" of type 'Language (0x411)' is not a supported value."
    /// 
    /// This class just performs a workaround: in <see cref="InternalGetResourceSet"/> method if "tryParents" flag is False the call is 
    /// proxied to the parent nearest by CultureInfo hierarchy.
    /// 
    /// </summary>
    public class InternalResourceManager : ComponentResourceManager
    {
        /// <summary>
        /// The type stored here is the scope used to find the embedded .resources streams.
        /// </summary>
        private Type _contextTypeInfo;
        private CultureInfo _neutralResourcesCulture;

        public InternalResourceManager(Type t)
            : base(t)
        {
            this._contextTypeInfo = t;
        }

        public InternalResourceManager(string type, Assembly assembly)
            : base(assembly.GetType(type))
        {
            this._contextTypeInfo = assembly.GetType(type);
        }

        public ResourceSet GetBaseResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            return InternalGetResourceSet(culture, createIfNotExists, tryParents);
        }


        protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            // When parents may be tried, the requested culture is replaced with the locale
            // suggested for the UI thread, which avoids reading the thread's UI culture directly.
            if (tryParents) culture = LocaleConfiguration.SuggestUiThreadLocale();
            ResourceSet res = (ResourceSet)ResourceSets[culture];
            if (res == null)
            {
                if (_neutralResourcesCulture == null)
                {
                    _neutralResourcesCulture = GetNeutralResourcesLanguage(MainAssembly);
                }
                // Resources for the neutral language are stored without a culture suffix, so that
                // culture is looked up as invariant.
                if (_neutralResourcesCulture.Equals(culture))
                {
                    culture = CultureInfo.InvariantCulture; // InvariantCulture is the default resource
                }

                string resourceFileName = GetResourceFileName(culture);
                Logger.Log.Debug(string.Format("Trying to find resource for {0}", resourceFileName));

                Stream stream = MainAssembly.GetManifestResourceStream(_contextTypeInfo, resourceFileName);
                if (stream == null)
                {
                    Logger.Log.Debug(string.Format("Unable to load resource {0} ({1}) from {2}", resourceFileName, culture.ToString(), MainAssembly.ToString()));

                    CultureInfo parent = culture.Parent;
                    // The invariant culture is not tried here, because failure falls through to
                    // the base manager below.
                    if (parent != CultureInfo.InvariantCulture)
                    {
                        resourceFileName = GetResourceFileName(parent);
                        Logger.Log.Debug(string.Format("Trying to find resource for {0}", resourceFileName));

                        stream = MainAssembly.GetManifestResourceStream(_contextTypeInfo, resourceFileName);
                        if (stream == null)
                        {
                            Logger.Log.Debug(string.Format("Unable to load resource {0} ({1}) from {2}", resourceFileName, parent.ToString(), MainAssembly.ToString()));
                        }
                    }
                }

                if (stream != null)
                {
                    res = new ResourceSet(stream);
                    AddResourceSet(ResourceSets, culture, ref res);
                }
                else
                {
                    Logger.Log.Debug("Unable to load resource from assembly. Try default resource manager.");

                    // Passing false for tryParents keeps the suggested-locale swap from running
                    // again and restarting the lookup.
                    res = culture.Equals(CultureInfo.InvariantCulture)
                        ? base.InternalGetResourceSet(culture, createIfNotExists, false)
                        : GetResourceSet(culture.Parent, createIfNotExists, false);
                    // A found set is cached under the requested culture too, so the fallback is
                    // resolved once per culture. A missing one is not: AddResourceSet cannot add a key twice.
                    if (res != null)
                    {
                        AddResourceSet(ResourceSets, culture, ref res);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// The caller's set is replaced by the cached one whenever another thread added this
        /// culture first, and the duplicate is disposed.
        /// </summary>
        private static void AddResourceSet(Hashtable localResourceSets, CultureInfo culture, ref ResourceSet rs)
        {
            lock (localResourceSets)
            {
                // If another thread added this culture, return that.
                ResourceSet oldRs = (ResourceSet)localResourceSets[culture];
                if (oldRs != null)
                {
                    if (!object.Equals(oldRs, rs))
                    {
                        rs.Dispose();
                        rs = oldRs;
                    }
                }
                else
                {
                    localResourceSets.Add(culture, rs);
                    Logger.Log.Debug(string.Format("Loaded resource for CI {0}", culture.ToString()));
                }
            }  // lock(localResourceSets)
        }
    }
}
