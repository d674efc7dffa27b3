namespace ValteMex.Licensing.Framework
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.IO;
	using System.Resources;
	using Diagnostic;

	/// <summary>
	/// Resource manager that looks up culture-specific resources embedded in the main
	/// assembly. When no resource exists for a culture, its parent culture is tried,
	/// and finally the default resource lookup is used.
	/// </summary>
	public class InternalResourceManager : ComponentResourceManager
	{
		/// <summary>
		/// Type used to scope the manifest resource names looked up in the main assembly.
		/// </summary>
		private Type _contextTypeInfo;
		private CultureInfo _neutralResourcesCulture;

		/// <summary>
		/// Initializes a new instance of the InternalResourceManager class with the default resource file
		/// built from the specified resources type.
		/// </summary>
		/// <param name="t">The type from which to build the resource file name.</param>
		public InternalResourceManager(Type t)
			: base(t)
		{
			_contextTypeInfo = t;
		}

		/// <summary>
		/// Initializes a new instance of the InternalResourceManager class that looks up resources 
		/// in the specified resource file that is contained in the specified assembly.
		/// </summary>
		/// <param name="type">The type from which to build the resource file name.</param>
		/// <param name="assembly">The assembly that contains the resources.</param>
		public InternalResourceManager(string type, System.Reflection.Assembly assembly)
			: base(assembly.GetType(type))
		{
			// GetType returns null for a name the assembly does not define, and that null is then
			// used for every resource lookup.
			_contextTypeInfo = assembly.GetType(type);
		}

		/// <summary>
		/// Gets a ResourceSet that represents the resources for the base class culture, providing the 
		/// ability to return only native culture resources and no parent resources.
		/// </summary>
		/// <param name="culture">The culture to use to determine the resources to load.</param>
		/// <param name="createIfNotExists">true to load parent resources if the resources for culture do not exist; otherwise, false.</param>
		/// <param name="tryParents">true to load parent resources if the resources for culture do not exist; otherwise, false.</param>
		/// <returns>The ResourceSet that specifies the resources for the base class.</returns>
		public ResourceSet GetBaseResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
		{
			// Only forwards, so the locale replacement applied when tryParents is true also
			// happens here.
			return InternalGetResourceSet(culture, createIfNotExists, tryParents);
		}

		/// <summary>
		/// Searches the main assembly for the culture's resources, loads them and
		/// saves them into the ResourceSet cache.
		/// </summary>
		/// <param name="culture">The culture to load resources for.</param>
		/// <param name="createIfNotExists">true to load parent resources if the resources for culture do not exist; otherwise, false.</param>
		/// <param name="tryParents">true to load parent resources if the resources for culture do not exist; otherwise, false.</param>
		/// <returns>The resource set.</returns>
		protected override ResourceSet InternalGetResourceSet(System.Globalization.CultureInfo culture, bool createIfNotExists, bool tryParents)
		{
			// When tryParents is true the caller's culture is replaced by the suggested UI thread
			// locale, and the argument is not used.
			if (tryParents)
			{
				culture = LocaleConfiguration.SuggestUiThreadLocale();
			}

			ResourceSet resourceSet;

			#region SEARCH AND SAVE IN A LOCAL HASHTABLE FIRST - EXTREMELY FAST
			// The cache is keyed by culture. A hit skips all stream loading below.
			resourceSet = (ResourceSet)this.ResourceSets[culture];
			#endregion SEARCH AND SAVE IN A LOCAL HASHTABLE FIRST - EXTREMELY FAST


			if (resourceSet == null)
			{
				#region CREATE THE CULTURE INFO FOR "UNKNOWN" INFOS
				if (null == _neutralResourcesCulture)
				{
					// GetNeutralResourcesLanguage is an expensive operation, so we cache the
					// result here in the ResourceManager.
					_neutralResourcesCulture = GetNeutralResourcesLanguage(MainAssembly);
				}

				// The neutral resources language has its resources stored without a culture
				// suffix, so it is looked up as the invariant culture.
				if (_neutralResourcesCulture.Equals(culture))
				{
					culture = CultureInfo.InvariantCulture;
				}
				#endregion CREATE THE CULTURE INFO FOR "UNKNOWN" INFOS

				#region SEARCH FOR THE RESOURCE AND CREATE THE RESOURCE SET
				// The base class builds the file name from the base name and culture, for example
				// "Strings.de-DE.resources".
				var resourceFileName = GetResourceFileName(culture);
				Logger.Log.Debug(string.Format("Trying to find resource for {0}", resourceFileName));
				Stream stream = MainAssembly.GetManifestResourceStream(_contextTypeInfo, resourceFileName);

				if (stream == null)
				{
					Logger.Log.Debug(string.Format("Unable to load resource {0} ({1}) from {2}", resourceFileName, culture.ToString(), MainAssembly.ToString()));
					// Only one parent level is tried here: "de-AT" falls back to "de". A parent
					// that is the invariant culture is skipped.
					CultureInfo parentCi = culture.Parent;
					if (parentCi != CultureInfo.InvariantCulture)
					{
						resourceFileName = GetResourceFileName(parentCi);
						Logger.Log.Debug(string.Format("Trying to find resource for {0}", resourceFileName));
						stream = MainAssembly.GetManifestResourceStream(
							_contextTypeInfo,
							resourceFileName);

						if (stream == null)
						{
							Logger.Log.Debug(string.Format("Unable to load resource {0} ({1}) from {2}", resourceFileName, parentCi.ToString(), MainAssembly.ToString()));
						}
					}
				}

				if (stream != null)
				{
					// The set is cached under the requested culture even when it came from the
					// parent. Later lookups for that culture then hit the cache.
					resourceSet = new ResourceSet(stream);
					AddResourceSet(this.ResourceSets, culture, ref resourceSet);
				}
				else
				{ 
					Logger.Log.Debug("Unable to load resource from assembly. Try default resource manager.");
					// Missing resource file, fall back to the default lookup for the parent culture
					resourceSet = culture.Equals(CultureInfo.InvariantCulture)
						? base.InternalGetResourceSet(culture, createIfNotExists, false)
						: GetResourceSet(culture.Parent, createIfNotExists, false);
					// A missing set is not cached: AddResourceSet cannot add a key twice.
					if (resourceSet != null)
					{
						AddResourceSet(this.ResourceSets, culture, ref resourceSet);
					}
				}
				#endregion SEARCH FOR THE RESOURCE AND CREATE THE RESOURCE SET
			}

			return resourceSet;
		}

		/// <summary>
		/// Adds a new resource set.
		/// </summary>
		/// <param name="localResourceSets">The local resource hashtable.</param>
		/// <param name="culture">The culture of the resources.</param>
		/// <param name="rs">The resource set referance.</param>
		[SuppressMessage("Microsoft.Portability", "CA1903:ChangeThisMethodOfSetThreadStaticsUsage", Justification = "PoC")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "PoC")]
		private static void AddResourceSet(Hashtable localResourceSets, CultureInfo culture, ref ResourceSet rs)
		{
			Hashtable lrs;

			// Locking the shared table keeps one ResourceSet per culture when several threads load
			// the same culture at once.
			lock (lrs = localResourceSets)
			{
				// If another thread added this culture, return that.
				var oldRs = (ResourceSet)localResourceSets[culture];
				if (oldRs != null)
				{
					// The thread that loses the race disposes its own set and takes the cached
					// one. This is why rs is passed by ref.
					if (!Equals(oldRs, rs))
					{
						// Somebody else added a Resourceset, release ours and return theirs
						rs.Dispose();
						rs = oldRs;
					}
				}
				else
				{
					// Add the ResourceSet to our cache.
					localResourceSets.Add(culture, rs);
					Logger.Log.Debug(string.Format("Loaded resource for CI {0}", culture.ToString()));
				}
			}
		}
	}
}
#pragma warning restore 1591
